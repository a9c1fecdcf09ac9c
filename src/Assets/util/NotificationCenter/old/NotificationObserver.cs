/*
 * Subscribes once in Awake to NotificationCenter for its configured message, sender or both, and
 * passes each matching notification to the GameObject's components as an OnNotification message.
 * If both message and sender are unset, or no NotificationCenter exists, it only warns and never
 * subscribes.
 */
using UnityEngine;

public class NotificationObserver : MonoBehaviour
{
    public string message;
    public GameObject sender;

    void Awake()
    {
        if (string.IsNullOrEmpty(message) && sender == null)
        {
            Debug.LogWarning(gameObject.name + ": NotificationObserver requires message or sender");
        }
        else if (SceneSingleton<NotificationCenter>.Instance == null)
        {
            Debug.LogWarning(gameObject.name + ": NotificationObserver requires NotificationCenter");
        }
        else
        {
            SceneSingleton<NotificationCenter>.Instance.AddObserver(Internal_OnNotification, message, sender);
        }
    }

    void OnDestroy()
    {
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(Internal_OnNotification);
        }
    }

    private void Internal_OnNotification(Notification notification)
    {
        // DontRequireReceiver means no error is raised when no component defines OnNotification.
        SendMessage("OnNotification", notification, SendMessageOptions.DontRequireReceiver);
    }
}
