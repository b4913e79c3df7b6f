// Stand-in of UnityEngine.WWW (a real HTTP GET that the game polls) and JsonUtility (JSON to public fields).
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task task;
        private string textField;
        private string errorField;

        public WWW(string url)
        {
            task = Fetch(url);
        }

        private async Task Fetch(string url)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
                textField = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    errorField = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                errorField = e.Message;
            }
        }

        /// <summary>While the answer is on its way, each look waits up to one frame of real time, so that the game's
        /// time-outs, counted in frames, last as long as they say.</summary>
        public bool isDone
        {
            get { return task.IsCompleted || task.Wait(TimeSpan.FromSeconds(Time.unscaledDeltaTime > 0 ? Time.unscaledDeltaTime : 1f / 30)); }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return isDone ? errorField : null; }
        }

        public string text
        {
            get { return isDone ? textField ?? "" : ""; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public void Dispose()
        {
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                T result = (T)Activator.CreateInstance(typeof(T), true);
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    System.Reflection.FieldInfo f = typeof(T).GetField(p.Name);
                    if (f != null)
                    {
                        f.SetValue(result, AssetReader.Convert(p.Value, f.FieldType, null));
                    }
                }
                return result;
            }
        }
    }
}
