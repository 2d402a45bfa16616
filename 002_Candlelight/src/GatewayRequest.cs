/*
 * Sends one gateway call as a form POST and can be yielded from a coroutine until its reply is
 * parsed. The constructor starts RequestRoutine on GatewayHTTP.Instance. The routine posts the
 * action and params fields with the stored cookies, reports progress every 0.1 s, and then calls
 * GetResponse. GetResponse saves new cookies, turns the body into a GatewayResponse and sets
 * finished, which keepWaiting waits for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

public class GatewayRequest : CustomYieldInstruction
{
    public WWW unityRequest;

    private GatewayResponse response;
    private bool finished;
    public Action<float> progressCallback;

    public GatewayRequest(string gatewayURL, string targetHandler, string command, JSONArray data = null)
    {
        Handler = targetHandler;
        Command = command;

        // StartCoroutine runs the routine up to its first yield at once, so unityRequest is
        // already set when the constructor returns and keepWaiting can read it.
        GatewayHTTP.Instance.StartCoroutine(RequestRoutine(gatewayURL, targetHandler, command, data));
    }

    public string Handler { get; private set; }

    public string Command { get; private set; }

    private IEnumerator RequestRoutine(string gatewayURL, string targetHandler, string command, JSONArray data = null)
    {
        var form = new WWWForm();
        // The action is the handler and the command joined by an underscore: handler a with
        // command b sends a_b. A null data array sends an empty JSON array as params.
        form.AddField("action", targetHandler + "_" + command);
        form.AddField("params", (data ?? new JSONArray()).ToString());

        var headers = form.headers;
        var rawData = form.data;

        headers["Cookie"] = GatewayHTTP.Instance.GetCookies();


        unityRequest = new WWW(gatewayURL, rawData, headers);

        while (unityRequest.progress < 1)
        {
            if(progressCallback != null)
                progressCallback.Invoke(unityRequest.progress);

            yield return new WaitForSeconds(.1f);
        }

        GetResponse();
    }

    /// <summary>
    /// Builds the response once and returns the cached one afterwards; calling it before the
    /// request is done throws.
    /// </summary>
    public GatewayResponse GetResponse()
    {
        if (response == null)
        {
            finished = false;

            if (unityRequest.isDone)
            {

                GatewayHTTP.Instance.SaveNewCookies(unityRequest);

                if (!string.IsNullOrEmpty(unityRequest.error))
                {
                    response = new GatewayResponse(null, new List<string>() { "Bad server response" });
                }
                else
                {

                    var text = "";

                    // An empty text falls back to decoding the raw bytes as UTF-8.
                    if (string.IsNullOrEmpty(unityRequest.text))
                    {
                        text = Encoding.UTF8.GetString(unityRequest.bytes);
                    }
                    else
                    {
                        text = unityRequest.text;
                    }

                    Debug.Log("Downloaded: " + (unityRequest.bytesDownloaded/1000000f).ToString("F6") + " Mo at "+unityRequest.url);

                    JSONNode message = null;

                    if (text != null)
                    {
                        message = JSON.Parse(text);
                    }

                    if (message == null)
                    {
                        response = new GatewayResponse(null, new List<string>() { "Bad server response, no response protocol" });
                    }
                    else
                    {
                        var data = message.AsObject;
                        response = new GatewayResponse(data, null);
                    }
                }

                finished = true;
                return response;
            }
            else
            {
                throw new Exception("Request not finished !");
            }
        }

        return response;
    }

    public override bool keepWaiting
    {
        get
        {
            return !unityRequest.isDone || finished != true;
        }
    }
}
