// Stand-in for the Unity engine (UnityEngine): web requests (WWW, WWWForm), scene-load operations and the coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine;

public class YieldInstruction { }

// Resumes the coroutine once that much scaled game time has passed.
public sealed class WaitForSeconds : YieldInstruction
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class AsyncOperation : YieldInstruction { internal bool done; public bool isDone => done; }

// A running coroutine: its body, what it waits for and when it yielded.
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string method;
    internal bool done;
    object waitFor;
    int frame;
    double since;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        => (this.owner, this.routine, this.method) = (owner, routine, method);

    // Runs to the next yield; an exception is printed and ends the coroutine.
    internal void Step()
    {
        try { done |= !routine.MoveNext(); }
        catch (Exception e) { Engine.Error(e); done = true; }
        waitFor = done ? null : routine.Current;
        frame = Engine.frameCount;
        since = Time.now;
    }

    // Never in the frame it yielded; null, numbers and any other object wait one frame.
    internal bool Ready()
    {
        done |= !owner || !owner.gameObject.activeInHierarchy;
        if (done || frame >= Engine.frameCount)
            return false;
        if (waitFor is WaitForSeconds wait)
            return Time.now + 1e-5 >= since + wait.seconds;
        if (waitFor is WWW www)
            return www.isDone;
        return !(waitFor is AsyncOperation op) || op.isDone;
    }
}

public class WWWForm
{
    internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

    public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
}

// A real request (file://, or http(s):// through one HttpClient); the first question about its
// result waits for it (up to 10 s), so runs repeat.
public class WWW
{
    static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    string address, failure;
    Task<byte[]> request;
    byte[] data;
    bool finished;

    public WWW(string url) : this(url, null) { }

    public WWW(string url, WWWForm form)
    {
        address = url ?? "";
        Engine.Print("WWW: " + (form == null ? "GET " : "POST ") + address);
        if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri))
            failure = "Malformed URL: " + address;
        else if (uri.IsFile)
            request = Task.Run(() => File.ReadAllBytes(uri.LocalPath));
        else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            request = Fetch(uri, form);
        else
            failure = "Unsupported URL: " + address;
    }

    static async Task<byte[]> Fetch(Uri uri, WWWForm form)
    {
        HttpResponseMessage response = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
        return await response.Content.ReadAsByteArrayAsync();
    }

    void Finish()
    {
        if (finished || request == null)
            return;
        finished = true;
        try
        {
            if (request.Wait(TimeSpan.FromSeconds(10)))
                data = request.Result;
            else
                failure = "Request timed out";
        }
        catch (Exception e)
        {
            failure = (e.InnerException ?? e).Message;
        }
    }

    public bool isDone { get { Finish(); return true; } }
    public string error { get { Finish(); return failure; } }
    public byte[] bytes { get { Finish(); return data ?? new byte[0]; } }
    public string text { get { Finish(); return data == null ? "" : Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

    // Width and height from the PNG or JPEG header; the name from the URL's file name.
    public void LoadImageIntoTexture(Texture2D tex)
    {
        Finish();
        if (data == null || tex == null)
            return;
        string path = address.Split('?', '#')[0];
        tex.name = path.Substring(path.LastIndexOf('/') + 1);
        byte[] b = data;
        if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
        {
            tex.width = Int(b, 16, 4);
            tex.height = Int(b, 20, 4);
        }
        else if (b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8)
            for (int i = 2; i + 9 < b.Length;)
            {
                int marker = b[i + 1];
                if (b[i] != 0xFF || marker == 0xFF)
                    i++;
                else if (marker == 0x01 || marker >= 0xD0 && marker <= 0xD8)
                    i += 2;
                else if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    tex.height = Int(b, i + 5, 2);
                    tex.width = Int(b, i + 7, 2);
                    return;
                }
                else
                    i += 2 + Int(b, i + 2, 2);
            }
    }

    static int Int(byte[] b, int at, int count)
    {
        int value = 0;
        for (int i = 0; i < count; i++)
            value = value << 8 | b[at + i];
        return value;
    }
}
