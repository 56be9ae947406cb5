/*
 * Connects the game to the Facebook SDK for scores, friend pictures and feed posts. On Start it
 * subscribes to the game-over event and initializes the SDK with a delegate that reads the app's
 * scores. OnFbScoreRead parses the "/app/scores" JSON into UserList, reconciles the signed-in
 * user's entry with Account.HighScore, and requests each new friend's picture into friendImages.
 * Posting a score leads back to a read through OnFbScorePost, and every game over attempts a
 * write. A picture load takes two steps: an FB.API call returns JSON holding a URL, then a
 * coroutine downloads that URL and hands the texture to a callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Facebook;
using Facebook.MiniJSON;

public class FBController : MonoBehaviour
{
    public const string FACEBOOK_LOGIN_STRING = "user_friends, publish_actions";
    /// <summary>
    /// Start adds ReadScore to this public delegate before passing it to FB.Init, so handlers other
    /// code combined into it earlier also run on init.
    /// </summary>
    public Facebook.InitDelegate FbInitDelegate = null;
    public Facebook.FacebookDelegate FbLoginDelegate = null;
    private Facebook.FacebookDelegate FbScoreReadDelegate = null;
    private Facebook.FacebookDelegate FbScorePostDelegate = null;
	public Texture defaultPortrait;
    /// <summary>
    /// Cleared and refilled, in response order, only when OnFbScoreRead accepts a new response.
    /// </summary>
    public List<FBUserData> UserList = new List<FBUserData>();
    /// <summary>
    /// Keyed by user id; this class only adds entries, so each id's picture is requested at most
    /// once while its entry exists.
    /// </summary>
    public Dictionary<string, Texture> friendImages = new Dictionary<string, Texture>();
    /// <summary>
    /// Counts every entry in the response's data array, the signed-in user's own entry included.
    /// </summary>
    public int fbFriendsCount = 0;
    
    /// <summary>
    /// Score last parsed for the signed-in user; WriteScoreToFB posts only when the local high
    /// score exceeds it, and it stays 0 until a read finds that user.
    /// </summary>
    private int fbScore = 0;
    public event Action OnScoreRead;
    public event Action<string, Texture> OnImageLoaded;
    /// <summary>
    /// Raw text of the last accepted response, compared against each new one so identical responses
    /// are not parsed again.
    /// </summary>
    private string scoreResponse;

    public bool IsScoreUpdated { get; set; }
	
	/// <summary>
	/// Looks the component up by tag on every call rather than caching it.
	/// </summary>
	public static FBController Instance()
	{
		return GameObject.FindWithTag("GameController").GetComponent<FBController>();
	}

    void Start()
    {
        GameObject.FindWithTag("GameController").GetComponent<GameController>().OnGameOver += OnGameOver;

        FbScoreReadDelegate += OnFbScoreRead;
        FbScorePostDelegate += OnFbScorePost;
        // ReadScore runs once initialization finishes, but requests scores only if the user is
        // already logged in.
        FbInitDelegate += ReadScore;

        // If the SDK is already initialized, Init is skipped, so no read is triggered from here.
        if (!FB.IsInitialized)
        {
            FB.Init(FbInitDelegate);
        }
    }

    public void PostFacebook()
    {
        if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn)
            {
                // A current score of 0 falls back to the high score: with current 0 and high 340
                // the message uses "340".
                string scoreString = Account.CurrentScore == 0 ? Account.HighScore.ToString() : Account.CurrentScore.ToString();
                string msgToSend = "I just got " + scoreString + " points in new game about running goat for Android! Can you beat it? #GoatInsanity";
                FB.Feed(
                    link: "http://goat-game.example/",
                    linkName: "Check new FREE game about running goat for Android!",
                    linkCaption: msgToSend
                ); 
            }
            else
                MainScreen.Instance().ShowLeaderboardScreen();
        }
    }

    public void ReadScore()
    {
        // The response goes to OnFbScoreRead through FbScoreReadDelegate.
        if(FB.IsLoggedIn)
            FB.API("/app/scores", HttpMethod.GET, FbScoreReadDelegate);
    }

    private void OnFbScoreRead(FBResult result)
    {
		Debug.Log("FB Read score delegate: " + result.Text);

        // A failed, empty or unchanged response leaves UserList as it was. OnScoreRead still fires
        // below either way.
        IsScoreUpdated = result.Error == null && result.Text != string.Empty && result.Text != scoreResponse;
	
        if (IsScoreUpdated)
        {
            scoreResponse = result.Text;
            UserList.Clear();
            // Expects an object whose "data" array holds entries with a "user" object ("name",
            // "id") and a "score"; the casts throw on any other shape.
            var friendsScores = Json.Deserialize(scoreResponse) as Dictionary<string, object>;
            List<object> scoresList = (List<object>)friendsScores["data"];
		
			Debug.Log("Friends list count " + scoresList.Count);
            fbFriendsCount = scoresList.Count;
            if(scoresList.Count > 0)
            {
				foreach (Dictionary<string, object> score in scoresList)
				{
                    var user = (Dictionary<string, object>)score["user"];
                    var userData = new FBUserData();
                    // Added before its fields are set; the list holds the same object, so the
                    // assignments below show through it.
                    UserList.Add(userData);
                    userData.userName = user["name"].ToString();
                    userData.userId = user["id"].ToString();
                    userData.userScore = score["score"].ToString();
					
                    Debug.Log("name= " + userData.userName + ", id= " + userData.userId + ", score= " + userData.userScore);

                    // For the user's own entry: remote 500 against local 300 raises and saves the
                    // local high score to 500; remote 300 against local 500 shows 500 in the list
                    // and posts it. When they are equal the else branch runs, but WriteScoreToFB
                    // posts nothing.
                    if (userData.userId == FB.UserId)
                    {
                        // A score that fails to parse leaves fbScore at 0.
                        int.TryParse(userData.userScore, out fbScore);

                        if (Account.HighScore < fbScore)
                        {
                            Account.HighScore = fbScore;
                            Account.Save();
                        }
                        else
                        {
                            userData.userScore = Account.HighScore.ToString();
                            WriteScoreToFB();
                        }
                    }

                    // Checked again inside the callback, because an earlier read may already have
                    // requested the same id; the first texture to arrive is kept.
                    if (!friendImages.ContainsKey(userData.userId))
                    {
                        LoadPictureAPI(Util.GetPictureURL(userData.userId, 128, 128), delegate (Texture pictureTexture)
                        {
                            if (!friendImages.ContainsKey(userData.userId) && pictureTexture != null)
                            {
                                friendImages[userData.userId] = pictureTexture;
                                if (OnImageLoaded != null)
                                    OnImageLoaded(userData.userId, pictureTexture);
                            }
                        });
                    }
                }
            }
        }

        // Raised whether or not the list changed, so listeners hear about every read result.
        if (OnScoreRead != null)
            OnScoreRead();
    }
    
	private void OnFbScorePost(FBResult result)
    {
		Debug.Log("FB Score post delegate: " + result.Text);
        // Each post is followed by a fresh read.
        ReadScore();
    }

    /*
     * Store the score to Facebook so the user can compare it with his/her friends.
     * Needs the 'publish_actions' permissions.
     */
    private void WriteScoreToFB()
    {
        // Before any read has found the user, fbScore is 0, so any positive high score is posted.
        if (FB.IsLoggedIn)
        {
            if (Account.HighScore > fbScore)
            {
                Dictionary<string, string> scoreData = new Dictionary<string, string>();
                scoreData.Add("score", Account.HighScore.ToString());

                Debug.Log("Storing scores...");
                FB.API("/me/scores", HttpMethod.POST, FbScorePostDelegate, scoreData);
				
            }
        }
    }
    
    /// <summary>
    /// When not logged in, or when the request fails, the callback is never called, and a later
    /// read requests the same id again.
    /// </summary>
    private void LoadPictureAPI(string url, LoadPictureCallback callback)
    {
        if (FB.IsLoggedIn)
        {
            FB.API(url, Facebook.HttpMethod.GET, delegate (FBResult result)
            {
                if (result.Error != null)
                {
                    Util.LogError(result.Error);
                    return;
                }

                string pictureURL = Util.DeserializePictureURLString(result.Text);
                // StartCoroutine cannot run on an inactive object, so the download is skipped when
                // this object is inactive.
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(LoadPictureEnumerator(pictureURL, callback));
                }
            });
        }
    }

    private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
    {
        WWW www = new WWW(url);
        yield return www;

        // Passes the texture whatever the download's outcome; the callback in OnFbScoreRead drops
        // null textures.
        callback(www.texture);
    }

    private delegate void LoadPictureCallback(Texture texture);

    private void OnGameOver()
    {
        // FinishGame raises the event after updating and saving Account.HighScore, so the write
        // sees the finished run's score.
        WriteScoreToFB();
    }

}
