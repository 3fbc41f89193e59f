/*
 * Runs a GameSparks real-time session through a GameSparksRTUnity component: it opens and retries
 * the connection, keeps host, port and token in PlayerPrefs for reconnecting, sends packets as
 * RTData and forwards received packets and peer events through C# events. OpenRTSession starts
 * EstablishRTSession, which connects, waits, disconnects and calls Reconnect, which reopens with
 * one attempt fewer. The chain ends when the first packet arrives, setting Connected, or when the
 * attempts run out, setting ConnectionLost.
 */
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using Newtonsoft.Json;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Extensions.RTHelpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[RequireComponent(typeof(GameSparksRTUnity))]
public class RTManager : MonoBehaviour
{
    public enum ERTStates
    {
        Unknown = -1,
        Connecting = 1,
        Connected = 2,
        Disconnected = 3,
        ConnectionLost = 4
    }
    protected GameSparksRTUnity rtManager;

    public bool Connected
    {
        get { return rtManager != null && rtManager.Ready && State == ERTStates.Connected; }
    }

    /// <summary>
    /// Also true once Connected, so SendPacket already sends after the component reports the
    /// session ready, before the first packet arrives.
    /// </summary>
    public bool Connecting
    {
        get { return rtManager != null && rtManager.Ready && (State == ERTStates.Connected || State == ERTStates.Connecting); }
    }

    public int ServerId
    {
        get { return 0; }
    }

    public int PeerId
    {
        get { return rtManager.PeerId ?? -1; }
    }

    public ERTStates State { get; protected set; }

    /// <summary>
    /// The match id saved by SaveConnectionData, read back from PlayerPrefs on each access; empty
    /// while the component is not ready.
    /// </summary>
    public string SessionId
    {
        get { return rtManager != null && rtManager.Ready ? GetSavedConnectionData()[sessionIdKey] as string : string.Empty; }
    }

    public event Action<RTPacket> onPacket;
    public event Action<int> onPlayerConnected;
    public event Action<int> onPlayerDisconnected;
    public event Action<ERTStates> onStateChanged;

    private const string logFmtString = "<color=yellow>[RTManager]</color> {0}";
    private const string sessionIdKey = "sessionId";
    private const string hostKey = "host";
    private const string portKey = "port";
    private const string tokenKey = "token";
    /// <summary>
    /// Number of entries SaveConnectionData writes; Reconnect treats any other count as no session
    /// to resume.
    /// </summary>
    private const int COUNT_KEY = 4;
    private const string sessionKey = "lastRTSession";
    /// <summary>
    /// At most one EstablishRTSession routine runs, because OpenRTSession stops the previous one;
    /// it is null once a packet has ended the chain.
    /// </summary>
    protected Coroutine connectionRoutine;
    private const float FREQUENCY_SEND_ONLINE_SECONDS = 10;

    /// <summary>
    /// sec is each attempt's wait before disconnecting; attempts is how many Connect calls remain,
    /// counted down across retries.
    /// </summary>
    public void OpenRTSession(string host, int port, string token, float sec = 5f, int attempts = 6)
    {
        Debug.Log(string.Format(logFmtString, "Establishing connection to real-time session"));
        try
        {
            State = ERTStates.Disconnected;

            CheckRTManager();

            rtManager.Configure(host, port, token, OnRTPlayerConnected, OnRTPlayerDisconnected, OnRTSessionReady, OnRTPacket);

            // When this call comes from Reconnect inside a retry, the routine stopped here is the
            // caller itself.
            if (connectionRoutine != null)
            {
                StopCoroutine(connectionRoutine);
            }

            connectionRoutine = StartCoroutine(EstablishRTSession(sec, attempts));
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format(logFmtString, e.Message));

            ChangeState(ERTStates.Disconnected);
        }
    }

    public void OpenRTSession(MatchFoundMessage message)
    {
        if (message != null && message.Port != null)
        {
            // CancelInvoke clears every Invoke on this component, so a new match never stacks a
            // second SendOnline timer; the new timer fires at once, then every ten seconds.
            CancelInvoke();
            InvokeRepeating("SendOnline", 0f, FREQUENCY_SEND_ONLINE_SECONDS);
            // Saving comes before opening because the retry chain's Reconnect reads host, port and
            // token back from PlayerPrefs; the match id becomes the session id.
            SaveConnectionData(message.MatchId, message.Host, message.Port.Value, message.AccessToken);
            Debug.Log("OpenRTSession");
            OpenRTSession(message.Host, message.Port.Value, message.AccessToken);

        }
    }

    public void CloseRTSession()
    {
        Debug.Log(string.Format(logFmtString, "Closing connection to real-time session"));

        try
        {
            // Stops the SendOnline timer and deletes the saved record, leaving Reconnect nothing
            // to resume.
            CancelInvoke();
            DeleteSavedConnectionData();
            rtManager.Disconnect();
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format(logFmtString, e.Message));
        }

        ChangeState(ERTStates.Disconnected);
    }

    /// <summary>
    /// Resumes from the saved record; without a complete one it only moves to Disconnected.
    /// </summary>
    public void Reconnect(float sec = 5f, int attempts = 10)
    {
        try
        {
            Dictionary<string, object> savedData = GetSavedConnectionData();
            if (savedData.Count == COUNT_KEY)
            {
                Debug.Log("Reconnect sec=" + sec.ToString() + ", attempts=" + attempts.ToString());
                // Json.NET reads the stored port back as a 64-bit integer, so it is converted
                // rather than cast.
                OpenRTSession(savedData[hostKey] as string, Convert.ToInt32(savedData[portKey]), savedData[tokenKey] as string, sec, attempts);
            }
            else
            {
                ChangeState(ERTStates.Disconnected);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format(logFmtString, e.Message));

            ChangeState(ERTStates.Disconnected);
        }
    }

    /// <summary>
    /// Sends reliably to peer id 0 and returns true only when more than zero bytes went out; it
    /// returns false without sending while not Connecting, and on any exception.
    /// </summary>
    public bool SendPacket(ERTCodes opCode, IDictionary<int, object> data)
    {
        try
        {
            if (Connecting)
            {
                var resultData = PrepareData(data);
                var deliveryIntent = GameSparksRT.DeliveryIntent.RELIABLE;
                int bytesSent = rtManager.SendData((int)opCode, deliveryIntent, resultData, new int[] { 0 });


                Debug.Log(string.Format(logFmtString, string.Format("Sending rt packet: opCode: {0}.\n reliability: {1}.\n data: {2}.\n bytes sent: {3}",
                    opCode.ToString(), deliveryIntent.ToString(), JsonConvert.SerializeObject(data), bytesSent)));

                return bytesSent > 0;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format(logFmtString, e.Message));
        }

        return false;
    }

    /// <summary>
    /// Echoes the received packet's op code under key 3 in a ClientAck; like any send, it is
    /// dropped unless Connecting.
    /// </summary>
    protected void SendAck(RTPacket packet)
    {
        Debug.Log(string.Format(logFmtString, string.Format("Sending acknowledge packet for:\n{0}", packet.ToString(true))));

        Dictionary<int, object> data = new Dictionary<int, object>();
        data.Add(3, packet.OpCode);
        SendPacket(ERTCodes.ClientAck, data);
    }

    /// <summary>
    /// Called by name through InvokeRepeating, so renaming it silently stops the repeating
    /// ClientOnline packets.
    /// </summary>
    protected void SendOnline()
    {
        SendPacket(ERTCodes.ClientOnline, new Dictionary<int, object>());
    }

    protected virtual void OnRTPacket(RTPacket packet)
    {
        Debug.Log(string.Format(logFmtString, string.Format("Receiving packet:\n {0}", packet.ToString(false))));

        // The first packet received during a retry chain ends the chain; this is the only place in
        // this class that sets Connected.
        if (connectionRoutine != null)
        {
            StopCoroutine(connectionRoutine);
            connectionRoutine = null;

            ChangeState(ERTStates.Connected);
        }

        // A positive value at AckIndex gets a ClientAck sent before onPacket handlers see the
        // packet.
        if (packet.Data.GetInt(ERTPacketIndex.AckIndex, 0) > 0)
        {
            SendAck(packet);
        }

        if (onPacket != null)
        {
            onPacket(packet);
        }
    }

    /// <summary>
    /// Copies int, string and nested Dictionary&lt;int, object&gt; values under their keys cast to
    /// uint, recursing into nested dictionaries; values of any other type, such as long, bool or
    /// float, are dropped without error.
    /// </summary>
    protected RTData PrepareData(IDictionary<int, object> data)
    {
        RTData rtData = RTData.Get();

        foreach (var val in data)
        {
            if (val.Value is int)
            {
                rtData.SetInt((uint)val.Key, (int)val.Value);
            }
            else if (val.Value is string)
            {
                rtData.SetString((uint)val.Key, (string)val.Value);
            }
            else if (val.Value is Dictionary<int, object>)
            {
                rtData.SetData((uint)val.Key, PrepareData(val.Value as Dictionary<int, object>));
            }
        }

        return rtData;
    }

    /// <summary>
    /// Establishes the RT session. We need to attempt to establish it a few times, because of a connection specifics.
    /// First attempt fails most of the time, other attempts hub time for having WebSocket connection spinned up - and fix it.
    /// </summary>
    /// <returns>The RT session.</returns>
    private IEnumerator EstablishRTSession(float sec, int attempts)
    {
        // Example: sec 5 and attempts 6 give six passes of Connect, a 5 s wait, Disconnect and a 2
        // s wait, each handing the lowered count through Reconnect to a new routine; the routine
        // started with 0 sets ConnectionLost, about 42 s after the start.
        if (attempts > 0)
        {
            attempts--;
            rtManager.Connect();

            yield return new WaitForSeconds(sec);

            // Reached unless a packet stopped this routine during the wait, so a session that is
            // ready but silent is still torn down and retried.
            rtManager.Disconnect();

            yield return new WaitForSeconds(2f);

            Debug.Log(string.Format(logFmtString, string.Format("Reconnecting to the session. Attempts left: {0}", attempts)));
            Reconnect(sec, attempts);
        }
        else
        {
            ChangeState(ERTStates.ConnectionLost);
        }

        yield break;
    }

    private void Awake()
    {
        State = ERTStates.Unknown;
        CheckRTManager();
    }

    private void CheckRTManager()
    {
        if (rtManager == null)
        {
            rtManager = gameObject.GetComponent<GameSparksRTUnity>();
            if (rtManager == null)
            {
                rtManager = gameObject.AddComponent<GameSparksRTUnity>();
            }
        }
    }

    private void OnRTPlayerConnected(int data)
    {
        Debug.Log(string.Format(logFmtString, string.Format("Player (peerId: {0}) connected to the session", data)));

        if (onPlayerConnected != null)
        {
            onPlayerConnected(data);
        }
    }

    private void OnRTPlayerDisconnected(int data)
    {
        Debug.Log(string.Format(logFmtString, string.Format("Player (peerId: {0}) disconnected from the session", data)));

        if (onPlayerDisconnected != null)
        {
            onPlayerDisconnected(data);
        }
    }

    private void OnRTSessionReady(bool state)
    {
        Debug.Log(string.Format(logFmtString, string.Format("Establishing real-time session")));

        // A ready session counts only as Connecting; Connected waits for the first packet in
        // OnRTPacket.
        ChangeState(state ? ERTStates.Connecting : ERTStates.Disconnected);
    }

    private void ChangeState(ERTStates newState)
    {
        Debug.Log(string.Format(logFmtString, string.Format("Changing state from {0} to {1}", State, newState)));

        State = newState;

        if (onStateChanged != null)
        {
            onStateChanged(State);
        }

        if (connectionRoutine != null && Connected)
        {
            StopCoroutine(connectionRoutine);
            connectionRoutine = null;
        }
    }

    /// <summary>
    /// Stores the four values as JSON, then as UTF-8 bytes, then as Base64 under sessionKey; Save
    /// writes PlayerPrefs out immediately.
    /// </summary>
    private void SaveConnectionData(string sessionId, string host, int port, string token)
    {
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { sessionIdKey, sessionId },
            { hostKey, host },
            { portKey, port },
            { tokenKey, token }
        };

        var serializedData = JsonConvert.SerializeObject(data);
        var dataAsBytes = UTF8Encoding.UTF8.GetBytes(serializedData);
        var base64EncodedData = Convert.ToBase64String(dataAsBytes);
        PlayerPrefs.SetString(sessionKey, base64EncodedData);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reverses SaveConnectionData; a null deserialization result becomes an empty dictionary, so
    /// callers check Count.
    /// </summary>
    private Dictionary<string, object> GetSavedConnectionData()
    {
        var res = new Dictionary<string, object>();

        var base64EncodedData = PlayerPrefs.GetString(sessionKey, string.Empty);
        var dataAsBytes = Convert.FromBase64String(base64EncodedData);
        var serializedData = UTF8Encoding.UTF8.GetString(dataAsBytes);

        Dictionary<string, object> deserializedData = JsonConvert.DeserializeObject<Dictionary<string, object>>(serializedData);
        res = (deserializedData == null) ? res : deserializedData;

        return res;
    }

    private void DeleteSavedConnectionData()
    {
        PlayerPrefs.DeleteKey(sessionKey);
        PlayerPrefs.Save();
    }
}
