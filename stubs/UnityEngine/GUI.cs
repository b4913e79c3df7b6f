// Stand-in of UnityEngine.GUI, Unity's immediate-mode GUI (drawn from OnGUI, which PlayerLoop calls once a
// frame): it draws nothing, and a button is pressed when the host's mouse press falls inside it that frame.
namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>The rect is in GUI points: x from the left, y from the top of the screen.</summary>
        public static bool Button(Rect position, string text)
        {
            if (!Input.mouseDown)
            {
                return false;
            }
            Vector3 mouse = Input.mousePosition;
            return position.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
        }
    }
}
