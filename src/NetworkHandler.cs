/*
 * Keeps one persistent WebSocket link to a game server and turns the server's text messages into
 * calls on the game client. Before the first connection, each configured address is probed by a
 * TestSocket that times Ping/Pong round trips. When every probe has finished, the lowest total
 * wins and Connect runs again on a background thread, because connecting blocks. Socket callbacks
 * only queue incoming text under a lock; Update drains that queue on the main thread and parses
 * each message as a type followed by comma-separated values.
 */
using UnityEngine;
using WebSocketSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

public class NetworkHandler : MonoBehaviour {

	public bool isStarting = false;
	public bool isConnected = false;
	public bool playOffline = false;
	public bool connectToLocalServer = false;

	public string localPlayerNum = "0";

	public string[] serverRegions;
	public string[] serverAddresses;

	/// <summary>
	/// Static so that the static SendData can reach it; each real Connect closes any live socket
	/// before replacing it.
	/// </summary>
	private static WebSocket socket;
	private List<TestSocket> testSockets = new List<TestSocket>();
	private bool testSocketsDone = false;
	private float pingDelay = 5f;
	/// <summary>
	/// Stays true until ChooseServer finds a reachable server; while it is true, Connect only
	/// starts probing.
	/// </summary>
	private bool isChoosingServer = true;
	private string connectAddress = string.Empty;

	public static NetworkHandler instance;

	public GameServer gs;
	public GameClient gc;

	private float ping;
	private float pingTime;
	private bool isPinging;

	/// <summary>
	/// Filled on the socket's event thread and emptied by Update on the main thread; every access
	/// goes through lock(this).
	/// </summary>
	private List<string> messages = new List<string>();

	/// <summary>
	/// Set when Connect is asked for before a server is chosen, so ChooseServer connects as soon as
	/// it picks one.
	/// </summary>
	private bool doConnect = false;

	/// <summary>
	/// Keeps the smallest summed round-trip time among the probes that completed, and closes every
	/// probe socket whatever the result. If none could connect, isChoosingServer stays true and no
	/// connection is made.
	/// </summary>
	private void ChooseServer() {
		float lowestPing = float.PositiveInfinity;
		TestSocket lowest = null;
		foreach (TestSocket socket in testSockets) {
			if (socket.canConnect) {
				Debug.Log("Evaluating server " + socket.region);
				Debug.Log("Average ping: " + (socket.cumulativePing / socket.maxPingTimes));
				if (socket.cumulativePing < lowestPing) {
					lowestPing = socket.cumulativePing;
					lowest = socket;
				}
			}
			socket.socket.Close();
		}

		if (lowest != null) {
			Debug.Log("Chose " + lowest.region);
			isChoosingServer = false;
			connectAddress = lowest.address;
			if (doConnect) {
				// Connect blocks during the handshake, so it runs off the main thread, which calls
				// ChooseServer from Update.
				Thread t = new Thread(Connect);
				t.IsBackground = true;
				t.Start();
			}
		}
	}

	/// <summary>
	/// Each probe's Connect blocks, so the probes open one after another on whichever thread called
	/// Connect.
	/// </summary>
	private void TestServers() {
		foreach (TestSocket socket in testSockets) {
			socket.Connect();
		}
	}

	/// <summary>
	/// Only the first instance survives scene loads; later copies destroy their own object, so the
	/// static helpers reach that first one.
	/// </summary>
	void Awake() {
		if (instance == null) {
			DontDestroyOnLoad(this);
			instance = this;
		} else {
			Destroy(gameObject);
		}
	}

	void Start() {
		// Regions and addresses are paired by index, so serverRegions needs at least as many
		// entries as serverAddresses.
		for (int i = 0; i < serverAddresses.Length; i++) {
			testSockets.Add(new TestSocket(serverRegions[i], serverAddresses[i]));
		}
	}

	/// <summary>
	/// Connects to the chosen address, or to the local one when that flag is set. If no server is
	/// chosen yet, it records the request and starts probing instead.
	/// </summary>
	public void Connect() {
		doConnect = false;
		if (!isChoosingServer) {
			if (socket != null && socket.IsAlive) {
				socket.Close();
			}
			if (instance.connectToLocalServer) {
				socket = new WebSocket("ws://localhost:8080/");
			} else {
				socket = new WebSocket(connectAddress);
			}
			socket.OnOpen += OnConnect;
			socket.OnMessage += OnMessage;
			socket.OnClose += OnClose;
			socket.Connect(); //This method will block while trying to connect to the server
		} else {
			doConnect = true;
			TestServers();
		}
	}

	void OnClose (object sender, CloseEventArgs e) {
		Debug.Log("Disconnected!");
		isConnected = false;
	}

	void OnMessage (object sender, MessageEventArgs e) {
		lock (this) messages.Add(e.Data);
	}

	void OnConnect (object sender, EventArgs e) {
		Debug.Log("Connected!");
		isConnected = true;
		socket.Send("Play");
	}

	public void playOfflinePressed() {
		playOffline = true;
		Application.LoadLevel("main");
	}

	public void playOnlinePressed() {
		playOffline = false;
		Application.LoadLevel("select1");
	}

	public void playFinalPressed() {
		Thread t = new Thread(Connect);
		t.IsBackground = true;
		t.Start();
	}
	
	void OnGUI() {
		if (Application.loadedLevelName == "menu") {
			if (doConnect) {
				GUILayout.Label("Looking for a server to connect to...");
			}
			if (isConnected) {
				GUILayout.Label("Waiting for other player...");
			}
		}
		if (socket != null && isConnected) {
			GUILayout.Label("Ping: " + ping + "ms");
		}
	}

	void Update() {
		if (!isConnected) {
			int count = 0;
			foreach (TestSocket socket in testSockets) {
				socket.Update();
				if (socket.isDone) {
					count++;
				}
			}
			if (isChoosingServer && count == testSockets.Count) {
				ChooseServer();
			}
		}

		// A new Ping goes out only when none is outstanding and pingDelay seconds have passed
		// since pingTime; pingTime also restarts at each Pong.
		if (socket != null && isConnected && !isPinging && pingTime < (Time.time - pingDelay)) {
			pingTime = Time.time;
			isPinging = true;
			socket.Send("Ping");
		}

		string[] data;
		// The queue is swapped for a fresh list under the lock, so the socket thread can keep
		// adding messages while this frame works through the snapshot.
		lock (this) {
			data = messages.ToArray();
			messages = new List<string>();
		}
		
		foreach (string dataStr in data) {
			string type = string.Empty;
			string actualData = string.Empty;

			// Text before the first comma is the type and the rest is the data. For example,
			// "TakeDamage,2,12.5" gives type "TakeDamage" and split {"2","12.5"}, while "Start"
			// gives an empty data string.
			int index = dataStr.IndexOf(",");
			if (index < 0) {
				type = dataStr;
			} else {
				type = dataStr.Substring(0, index);
				actualData = dataStr.Substring(index+1);
			}
			
			string[] split = actualData.Split(',');
			switch (type) {
			case "MyNumber":
				localPlayerNum = actualData;
				break;
			case "Start":
				isStarting = true;
				Application.LoadLevel("main");
				Debug.Log("Starting game!");
				break;
			case "Idle":
				break;
			case "StartPunch":
				// split[0] names the player the event concerns: a value equal to localPlayerNum
				// drives the p1 fields, and any other value drives the p2 fields.
				if (localPlayerNum == split[0]) {
					gc.p1Handler.attackSuccessful();
					gc.staminaDelay1 = 0.45f;
					gc.p1Stats.stamina -= 20;
				} else {
					gc.p2Handler.attackSuccessful();
					gc.staminaDelay2 = 0.45f;
					gc.p2Stats.stamina -= 20;
				}
				break;
			case "StartBlock":
				if (localPlayerNum == split[0]) {
					gc.p1Handler.startBlocking();
					gc.blocking1 = true;
				} else {
					gc.p2Handler.startBlocking();
					gc.blocking2 = true;
				}
				break;
			case "StopBlock":
				if (localPlayerNum == split[0]) {
					gc.p1Handler.stopBlocking();
					gc.blocking1 = false;
				} else {
					gc.p2Handler.stopBlocking();
					gc.blocking2 = false;
				}
				break;
			case "Exhausted":
				if (localPlayerNum == split[0]) {
					gc.p1Stats.stamina = 0;
					gc.p1Handler.stopBlocking();
					gc.p1Handler.exhaust();
					gc.blocking1 = false;
					gc.exhaustDelay1 = 0.85f;
				} else {
					gc.p2Stats.stamina = 0;
					gc.p2Handler.stopBlocking();
					gc.p2Handler.exhaust();
					gc.blocking2 = false;
					gc.exhaustDelay2 = 0.85f;
				}
				break;
			case "TakeDamage":
				if (localPlayerNum == split[0]) {
					// Parsed with the invariant culture, so a dot is the decimal separator on any
					// device locale.
					gc.takeDamage1(Convert.ToSingle(split[1], CultureInfo.InvariantCulture));
				} else {
					gc.takeDamage2(Convert.ToSingle(split[1], CultureInfo.InvariantCulture));
				}
				break;
			case "AttackBlocked":
				if (localPlayerNum == split[0]) {
					gc.p1Handler.impact();
					gc.p1Handler.playBlockSound();
					gc.camShake.blockShake(gc.player2);
				} else {
					gc.p2Handler.impact();
					gc.p2Handler.playBlockSound();
					gc.camShake.blockShake(gc.player1);
				}
				break;
			case "Disconnected":
				Disconnect();
				break;
			case "Stamina":
				if (localPlayerNum == split[0]) {
					gc.p1Stats.stamina = Convert.ToSingle(split[1], CultureInfo.InvariantCulture);
				} else {
					gc.p2Stats.stamina = Convert.ToSingle(split[1], CultureInfo.InvariantCulture);
				}
				break;
			case "Dead":
				if (localPlayerNum == split[0]) {
					gc.Die(1);
				} else {
					gc.Die(2);
				}
				break;
			case "Pong":
				// Time.time is in seconds, so the value is scaled to milliseconds; both ends are
				// read in Update, so the resolution is one frame.
				ping = Time.time - pingTime;
				ping *= 1000f;
				isPinging = false;
				pingTime = Time.time;
				break;
			}
		}
	}

	public void Disconnect() {
		isConnected = false;
		socket.Close();
		Application.LoadLevel("menu");
		Debug.Log("Enemy disconnected! Disconnecting as well!");
	}

	void OnDestroy() {
		if (socket != null && socket.IsAlive) { 
			socket.Close(); 
		} 
		isConnected = false; 
	}

	/// <summary>
	/// Joins the type and each argument's ToString with commas, the layout that Update parses;
	/// SendData("StartBlock", 1) sends "StartBlock,1".
	/// </summary>
	public static void SendData(string type, params object[] data) {
		string msg = type;
		for (int i = 0; i < data.Length; i++) {
			msg += "," + data[i].ToString();
		}
		socket.Send(msg);
	}

	/// <summary>
	/// A button counts only if its name contains this client's player number: with localPlayerNum
	/// "1", a name ending in "1" is read and one ending in "2" always returns false.
	/// </summary>
	public static bool GetButton(string button) {
		return button.Contains(instance.localPlayerNum) && Input.GetButton(button);
	}
	public static bool GetButtonDown(string button) {
		return button.Contains(instance.localPlayerNum) && Input.GetButtonDown(button);
	}
	public static bool GetButtonUp(string button) {
		return button.Contains(instance.localPlayerNum) && Input.GetButtonUp(button);
	}

}

/// <summary>
/// Probes one server. Once the connection opens, it sends Ping, and each Pong adds the elapsed time
/// to cumulativePing and triggers the next Ping until the count is reached. isDone marks the end
/// either way, and canConnect is true only if every round trip came back.
/// </summary>
public class TestSocket {

	public string region;
	public string address;
	public WebSocket socket;
	public float cumulativePing = 0;
	public int pingTimes = 0;
	public int maxPingTimes = 0;
	public float lastPingTime = 0;

	public bool canConnect = false;
	public bool isDone = false;

	private bool gotMessage = false;
	private bool sendFirstPing = false;
	private bool triedConnecting = false;

	public TestSocket(string region, string address, int maxPingTimes = 5) {
		this.region = region;
		this.address = address;
		this.socket = new WebSocket(address);
		this.maxPingTimes = maxPingTimes;
	}

	public void Connect() {
		if (!socket.IsAlive) {
			socket.Close();
		}
		
		canConnect = false;
		isDone = false;
		
		lastPingTime = 0;
		cumulativePing = 0;
		pingTimes = 0;

		// Handlers are attached only on the first call, so a repeated probe does not receive each
		// event twice.
		if (!triedConnecting) {
			socket.OnOpen += socket_OnOpen;
			socket.OnError += socket_OnError;
			socket.OnMessage += socket_OnMessage;
			socket.OnClose += socket_OnClose;
		}
		
		socket.Connect(); //This method will block while trying to connect to the server

		triedConnecting = true;
	}

	/// <summary>
	/// The socket callbacks only set flags, so sending and timing happen here, each frame, on the
	/// main thread where Time.time is read.
	/// </summary>
	public void Update () {
		if (sendFirstPing) {
			lastPingTime = Time.time;
			socket.Send("Ping");
			sendFirstPing = false;
		}

		if (gotMessage) {
			gotMessage = false;
			cumulativePing += Time.time - lastPingTime;
			lastPingTime = Time.time;
			// With the default maxPingTimes of 5, Pongs one to five each send another Ping and the
			// sixth ends the probe, so six round trips are summed.
			if (pingTimes < maxPingTimes) {
				pingTimes++;
				socket.Send("Ping");
				Debug.Log(region + " pinged " + pingTimes + " times!");
			} else {
				isDone = true;
				canConnect = true;
			}
		}
	}

	void socket_OnOpen(object sender, EventArgs e)
	{
		sendFirstPing = true;
	}

	void socket_OnError(object sender, ErrorEventArgs e)
	{
		canConnect = false;
		isDone = true;
	}

	void socket_OnMessage(object sender, MessageEventArgs e)
	{
		if (e.Data == "Pong") {
			gotMessage = true;
		}
	}

	void socket_OnClose(object sender, CloseEventArgs e)
	{
		isDone = true;
		canConnect = false;
	}

}
