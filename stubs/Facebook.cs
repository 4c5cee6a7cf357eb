// Stand-in for the Facebook SDK, a sign-in and sharing service: Init answers only inside the canvas, Login signs in at once, Feed prints the post.
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }

    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }
}

public static class FB
{
    // Set by the host's --facebook option: the player runs inside the Facebook canvas.
    public static bool RunningInCanvas;
    static bool loggedIn;

    public static bool IsLoggedIn { get { return loggedIn; } }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        if (RunningInCanvas && onInitComplete != null) onInitComplete();
    }

    public static void Login(string scope, FacebookDelegate callback = null)
    {
        loggedIn = true;
        Engine.Print("FB.Login: " + scope);
        if (callback != null) callback(new FBResult("{\"is_logged_in\":true}"));
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
        string linkDescription = "", string picture = "", FacebookDelegate callback = null)
    {
        Engine.Print("FB.Feed: " + link + " | " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + picture);
        if (callback != null) callback(new FBResult("{\"posted\":true}"));
    }
}
