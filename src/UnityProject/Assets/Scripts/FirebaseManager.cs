/*
 * Subscribes to Firebase Cloud Messaging events, stores each received registration token in
 * GameData and logs the sender of incoming messages.
 */
using UnityEngine;
using Firebase.Messaging;

[DisallowMultipleComponent]
public class FirebaseManager : MonoBehaviour
{
    public void Start()
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    private void OnDestroy()
    {
        // The events are static, so they are detached here; otherwise they would keep calling into
        // this destroyed component.
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token");
        GameData.Instance.PushToken = token.Token;
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " +
            e.Message.From);
    }
}
