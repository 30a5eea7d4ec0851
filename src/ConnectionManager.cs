using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

/// <summary>
/// Talks to the game's server. Made on first use and kept across scenes. Each message goes out as
/// JSON by WWW in a coroutine, and its reply reaches the handler on a later frame.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
	public const string ConnectionFailedError = "Connection failed";

	/// <summary>
	/// The server's address: this machine unless set otherwise.
	/// </summary>
	public static string ServerAddress = "http://localhost:8642/";

	/// <summary>
	/// Seconds between two polls.
	/// </summary>
	public const float PollSeconds = 3f;

	static ConnectionManager instance;
	static int pollRun = 0;
	string session;

	static ConnectionManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("ConnectionManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<ConnectionManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// A reply that can't be had, or read, becomes one whose error is ConnectionFailedError.
	/// </summary>
	public static void Send(Dictionary<string, object> message, System.Action<Dictionary<string, object>> onReply)
	{
		Instance.StartCoroutine(Instance.SendMessage(message, onReply));
	}

	IEnumerator SendMessage(Dictionary<string, object> message, System.Action<Dictionary<string, object>> onReply)
	{
		message["session"] = session;
		WWW www = new WWW(ServerAddress, Encoding.UTF8.GetBytes(Json.Serialize(message)));
		yield return www;

		Dictionary<string, object> reply = null;
		if (www.error == null)
			reply = Json.Deserialize(www.text) as Dictionary<string, object>;
		if (reply == null)
		{
			Debug.LogError(www.error);
			reply = new Dictionary<string, object>();
			reply["error"] = ConnectionFailedError;
		}
		if (reply.ContainsKey("session"))
			session = (string)reply["session"];
		onReply(reply);
	}

	/// <summary>
	/// Asks the server for its messages every few seconds until _StopPoll, and hands each to the
	/// handler; without a handler they are logged.
	/// </summary>
	public static void _StartPoll(System.Action<string> handler = null)
	{
		_StopPoll();
		Instance.StartCoroutine(Instance.Poll(pollRun, handler));
	}

	public static void _StopPoll()
	{
		pollRun++;
	}

	IEnumerator Poll(int run, System.Action<string> handler)
	{
		while (run == pollRun)
		{
			yield return new WaitForSeconds(PollSeconds);
			if (run != pollRun)
				yield break;
			Dictionary<string, object> message = new Dictionary<string, object>();
			message["type"] = "Poll";
			Send(message, reply =>
			{
				if (run != pollRun || !reply.ContainsKey("messages"))
					return;
				foreach (object m in (List<object>)reply["messages"])
				{
					if (handler != null) handler((string)m);
					else Debug.Log("Server: " + m);
				}
			});
		}
	}
}
