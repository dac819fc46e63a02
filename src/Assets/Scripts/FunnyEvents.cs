/*
 * Posts a count of gathered carrots, with the user's name, as a form to a fixed endpoint and logs
 * the response. CarrotsGatheredEvent builds the request and hands it to a coroutine on this
 * behaviour, which waits for the request to finish and then logs either the body or the error
 * text.
 */
namespace Assets.Scripts
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class FunnyEvents : MonoBehaviour
    {
        private readonly string requestUrl = "http://game-site.example/store";

        public void CarrotsGatheredEvent(int numberOfCarrots)
        {
            // Counts of zero or below send nothing.
            if (numberOfCarrots <= 0)
            {
                return;
            }

            var form = new WWWForm();
            form.AddField("amount", numberOfCarrots);
            form.AddField("user", MPlugin.Instance.UserName);
            Debug.Log(MPlugin.Instance.UserName);
            form.AddField("token", "YOUR_API_TOKEN");

            Dictionary<string, string> headers = new Dictionary<string, string>();
            WWW www = new WWW(this.requestUrl, form.data, headers);
            StartCoroutine(WaitForRequest(www));
        }

        private IEnumerator WaitForRequest(WWW www)
        {
            // Yielding a WWW suspends the coroutine until the request has finished, so the checks
            // below see the final result.
            yield return www;

            if (www.error == null)
            {
                Debug.Log(string.Format("{{err:false,data:{0}}}", www.text));
            }
            else
            {
                Debug.Log(string.Format("{{err:\"{0}\",{1}}}", www.error, www.text));
            }
        }
    }
}
