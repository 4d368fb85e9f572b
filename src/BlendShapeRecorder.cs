/*
 * Collects a recording between the start and stop buttons and posts it as JSON to the address
 * typed in the input field. StartRecord replaces current with an empty frame list. StopRecord
 * serializes and clears it, then starts the Upload coroutine, which sends the body as UTF-8 and
 * logs either the error or the response text. The record layout mirrors
 * BlendShapePlayer.RecordDataJson, so the same JSON parses there.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;

public class BlendShapeRecorder : MonoBehaviour
{
    public static BlendShapeRecorder Instance;
    public InputField ip;
    public Button startBtn;
    public Button stopBtn;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (startBtn)
        {
            // Both buttons are optional; a missing one leaves that action without a UI trigger.
            startBtn.onClick.AddListener(StartRecord);
        }
        if (stopBtn)
        {
            stopBtn.onClick.AddListener(StopRecord);
        }
    }

    [System.Serializable]
    public class RecordDataJson
    {
        [SerializeField]
        public List<Frame> frames;

        [System.Serializable]
        public class Frame
        {
            [SerializeField]
            public List<int> location;
            [SerializeField]
            public List<double> weight;

            [SerializeField]
            public float time;
        }
    }

    /// <summary>
    /// Null before the first StartRecord and after each StopRecord.
    /// </summary>
    private RecordDataJson current;

    public void StartRecord()
    {
        // A second StartRecord discards any frames gathered since the previous one.
        current = new RecordDataJson();
        current.frames = new List<RecordDataJson.Frame>();
    }

    public void StopRecord()
    {
        string json = JsonUtility.ToJson(current);
        current = null;
        StartCoroutine(Upload(json));
    }

    IEnumerator Upload(string content)
    {
        string url = "";
        if (ip.text.Contains("http://") || ip.text.Contains("https://"))
        {
            url = ip.text;
        }
        else
        {
            url = "http://" + ip.text;
        }

        byte[] data = System.Text.Encoding.UTF8.GetBytes(content);

        UnityWebRequest www = new UnityWebRequest(url, "POST");
        www.uploadHandler = new UploadHandlerRaw(data);
        www.downloadHandler = new DownloadHandlerBuffer();

        //Set the request header to JSON, so that we don't get a 415 error
        www.SetRequestHeader("Content-Type", "application/json");
        www.SetRequestHeader("Accept", "application/json");
        Debug.Log("pre SendWebRequest");

        //Send the request then wait here until it returns
        yield return www.SendWebRequest();
        Debug.Log("post SendWebRequest");

        // Both flags are checked, so transport failures and HTTP error statuses are logged the
        // same way.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(System.Text.Encoding.UTF8.GetString(www.downloadHandler.data));
        }
        // Releases the request once its result has been read.
        www.Dispose();
        yield return null;
    }
}
