// The host's start: the boot scene, the framework's load, then the home scene, as the player's first scene would.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

namespace Play
{
    public static class Host
    {
        /// <summary>Boots the game on a fresh engine; the framework's answer, or null if it never came.</summary>
        public static LoadEvenetType? Start()
        {
            Scenes.Register();
            PlayerLoop.LoadSceneNow(Scenes.Boot);
            LoadEvenetType? result = null;
            ZendaRaFramework.Instance.loadEvent += type => result = type;
            PlayerLoop.RunUntil(() => result != null, 30f);
            if (result == LoadEvenetType.SUCCESS)
            {
                SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
                PlayerLoop.RunFrame();
            }
            else
            {
                Debug.LogError("boot failed: " + (result?.ToString() ?? "no answer"));
            }
            return result;
        }

        /// <summary>Runs one command as typed; false once the game is to end.</summary>
        public static bool Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            switch (words[0])
            {
                case "wait":
                    PlayerLoop.RunSeconds(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                case "click":
                    if (!Click(line.Trim().Substring(5).Trim()))
                    {
                        Console.WriteLine("cannot press " + line.Trim().Substring(5).Trim());
                    }
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    PlayerLoop.RunFrame();
                    Settle();
                    break;
                case "drag":
                    float[] n = Array.ConvertAll(words, w => w == "drag" ? 0f : float.Parse(w, System.Globalization.CultureInfo.InvariantCulture));
                    Input.QueueDrag(new Vector2(n[1], n[2]), new Vector2(n[3], n[4]), Application.targetFrameRate / 2);
                    PlayerLoop.RunUntil(() => Input.PlannedFrames == 0, 5f);
                    Settle();
                    break;
                case "prefs":
                    foreach (var pair in PlayerPrefs.All)
                    {
                        Console.WriteLine(pair.Key + " = " + pair.Value);
                    }
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return !PlayerLoop.QuitRequested;
        }

        static Transform UIRoot
        {
            get
            {
                GameObject root = GameObject.FindWithTag("UIRoot");
                return root == null ? null : root.transform;
            }
        }

        /// <summary>The open views, top last, then the scene's own buttons and texts: each active object's path,
        /// its text, and whether a button on it can be pressed.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            Transform ui = UIRoot;
            List<Transform> views = OpenViews();
            for (int i = 0; i < views.Count; i++)
            {
                sb.AppendLine("== view " + views[i].name + (i == views.Count - 1 ? " (top)" : ""));
                Describe(views[i], views[i].name, sb);
            }
            foreach (GameObject root in PlayerLoop.Roots)
            {
                if (root.activeSelf && (ui == null || root != ui.gameObject))
                {
                    StringBuilder scene = new StringBuilder();
                    Describe(root.transform, root.name, scene);
                    if (scene.Length > 0)
                    {
                        sb.AppendLine("== scene " + root.name);
                        sb.Append(scene);
                    }
                }
            }
            return sb.ToString();
        }

        static void Describe(Transform t, string path, StringBuilder sb)
        {
            Text text = t.GetComponent<Text>();
            Button button = t.GetComponent<Button>();
            if (button != null || text != null && !string.IsNullOrEmpty(text.text))
            {
                string line = path;
                if (text != null && !string.IsNullOrEmpty(text.text))
                {
                    line += "  \"" + text.text.Replace("\n", " ") + "\"";
                }
                if (button != null)
                {
                    line += CanPress(button) ? "  [button]" : "  [button, cannot press]";
                }
                sb.AppendLine(line);
            }
            foreach (Transform child in t)
            {
                if (child.gameObject.activeSelf)
                {
                    Describe(child, path + "/" + child.name, sb);
                }
            }
        }

        /// <summary>A button can be pressed when it is active and interactable, and it is not on a view under the top one
        /// (unless a canvas of its own draws it above that view).</summary>
        static bool CanPress(Button button)
        {
            if (button == null || !button.gameObject.activeInHierarchy || !button.enabled || !button.IsInteractable())
            {
                return false;
            }
            Transform ui = UIRoot;
            if (ui == null || !button.transform.IsChildOf(ui))
            {
                return true;
            }
            List<Transform> views = OpenViews();
            Transform top = views.Count == 0 ? null : views[views.Count - 1];
            if (top == null || button.transform.IsChildOf(top))
            {
                return true;
            }
            // A button lifted above the top view by a canvas of its own (as the guide lifts the one it points at).
            int topOrder = DrawOrder(top);
            for (Transform t = button.transform; t != null && t != ui; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.overrideSorting && canvas.sortingOrder > topOrder)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The active views under the UI root in the order they are drawn: by their own canvas's sorting
        /// order, then as they stand under the root.</summary>
        static List<Transform> OpenViews()
        {
            List<Transform> views = new List<Transform>();
            Transform ui = UIRoot;
            if (ui != null)
            {
                foreach (Transform view in ui)
                {
                    if (view.gameObject.activeSelf)
                    {
                        views.Add(view);
                    }
                }
            }
            List<Transform> ordered = new List<Transform>(views);
            ordered.Sort((a, b) => DrawOrder(a) != DrawOrder(b) ? DrawOrder(a).CompareTo(DrawOrder(b)) : views.IndexOf(a).CompareTo(views.IndexOf(b)));
            return ordered;
        }

        static int DrawOrder(Transform view)
        {
            Canvas canvas = view.GetComponent<Canvas>();
            return canvas != null && canvas.overrideSorting ? canvas.sortingOrder : 0;
        }

        static Transform Find(string path)
        {
            Transform ui = UIRoot;
            Transform found = ui == null ? null : ui.Find(path);
            if (found != null)
            {
                return found;
            }
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in PlayerLoop.Roots)
            {
                if (root.name == parts[0])
                {
                    return parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                }
            }
            return null;
        }

        /// <summary>Presses the button at the path (as Show prints it), then runs the game until it is idle.</summary>
        public static bool Click(string path)
        {
            Transform t = Find(path);
            Button button = t == null ? null : t.GetComponent<Button>();
            if (!CanPress(button))
            {
                return false;
            }
            button.Press();
            Settle();
            return true;
        }

        /// <summary>Runs frames until the open views have not changed for half a second, at most 5 seconds.</summary>
        public static void Settle()
        {
            string last = null;
            float stableSince = Time.realtimeSinceStartup;
            float end = Time.realtimeSinceStartup + 5f;
            while (Time.realtimeSinceStartup < end && !PlayerLoop.QuitRequested)
            {
                PlayerLoop.RunFrame();
                string now = PlayerLoop.ActiveScene + "|" + Show();
                if (now != last)
                {
                    last = now;
                    stableSince = Time.realtimeSinceStartup;
                }
                else if (Time.realtimeSinceStartup - stableSince >= 0.5f)
                {
                    break;
                }
            }
        }
    }
}
