using UnityEngine;

public class TimeMachine : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // The speed changes 0.2 per press; the down key is not bounded and can drive timeScale
            // to zero or below.
            Time.timeScale += 0.2f;
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            Time.timeScale -= 0.2f;
        }
    }
}
