/*
 * Runs a scene-wide publish/subscribe hub in which observers register either for a message name or
 * for a sender object, and posted notifications are delivered to matching observers. Immediate
 * posts dispatch synchronously through ProcessNotification, while delayed posts are queued with a
 * wake-up time and dispatched later from Update. String-based posts take a Notification from Pool,
 * and every dispatched notification is handed back to Pool once its observers have run. Observers
 * stay registered until RemoveObserver is called with the same delegate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NotificationCenter : SceneSingleton<NotificationCenter>
{
    public delegate void Observer(Notification notification);

    /// <summary>
    /// Only the immediate PostNotification(Notification) path logs the message; delayed posts are
    /// dispatched without logging.
    /// </summary>
    public bool showNotification = false;

    /// <summary>
    /// Observers registered with a non-empty message, grouped by that message; an observer here may
    /// also carry a sender that must match.
    /// </summary>
    protected Dictionary<string, List<Observing>> messageObservings = new Dictionary<string, List<Observing>>();
    /// <summary>
    /// Observers registered with no message, grouped by sender; these are called for every
    /// notification from that sender.
    /// </summary>
    protected Dictionary<object, List<Observing>> senderObservings = new Dictionary<object, List<Observing>>();
    /// <summary>
    /// Queued delayed notifications, scanned every frame by Update.
    /// </summary>
    protected List<Delaying> delayings = new List<Delaying>();

    /// <summary>
    /// Scratch list for entries to drop from delayings after a scan, because the list cannot change
    /// while it is being enumerated.
    /// </summary>
    protected List<Delaying> disposables = new List<Delaying>();

#region Observer

    /// <summary>
    /// A non-empty message takes priority, so passing both a message and a sender files the
    /// observer under the message and filters by sender. A sender alone files it under the sender.
    /// With neither, nothing is registered.
    /// </summary>
    public void AddObserver(Observer observer, string message, GameObject sender = null)
    {
        Observing observing = null;
        List<Observing> observings = null;

        if (!string.IsNullOrEmpty(message))
        {
            observing = new Observing(observer, message, sender);

            if (messageObservings.ContainsKey(message))
            {
                observings = messageObservings[message];
            }
            else
            {
                observings = new List<Observing>();
                messageObservings[message] = observings;
            }

            observings.Add(observing);
        }
        else if (sender != null)
        {
            observing = new Observing(observer, message, sender);

            if (senderObservings.ContainsKey(sender))
            {
                observings = senderObservings[sender];
            }
            else
            {
                observings = new List<Observing>();
                senderObservings[sender] = observings;
            }

            observings.Add(observing);
        }
        else
        {
            Debug.LogWarning("Failed to AddObserver. Message or Sender parameter required.");
        }
    }

    /// <summary>
    /// Matches by delegate equality and removes every registration of that delegate from both maps;
    /// the lists it empties stay in the dictionaries.
    /// </summary>
    public void RemoveObserver(Observer observer)
    {
        List<Observing> toRemoveds = new List<Observing>();

        foreach (List<Observing> observings in messageObservings.Values)
        {
            foreach (Observing observing in observings)
            {
                if (observing.observer == observer)
                {
                    toRemoveds.Add(observing);
                }
            }

            // Removal is deferred until the scan ends, since changing a List inside its own
            // foreach throws.
            foreach (Observing observing in toRemoveds)
            {
                observings.Remove(observing);
            }

            toRemoveds.Clear();
        }

        foreach (List<Observing> observings in senderObservings.Values)
        {
            foreach (Observing observing in observings)
            {
                if (observing.observer == observer)
                {
                    toRemoveds.Add(observing);
                }
            }

            foreach (Observing observing in toRemoveds)
            {
                observings.Remove(observing);
            }

            toRemoveds.Clear();
        }
    }

#endregion

#region Notification

    public void PostNotification(Notification notification)
    {
        if (showNotification) Debug.Log(notification.message);

        ProcessNotification(notification);
    }

    public void PostNotification(Notification notification, float delay)
    {
        // For example, at Time.time 10.0 with delay 2.5 the entry wakes at 12.5 and fires on the
        // first Update where Time.time is at least 12.5.
        float awakeTime = Time.time + delay;
        delayings.Add(new Delaying(notification, awakeTime));
    }

    public void PostNotification(string message)
    {
        // The pooled instance is returned by ProcessNotification after dispatch.
        Notification notification = Pool<Notification>.Instantiate();
        notification.message = message;

        PostNotification(notification);
    }

    public void PostNotification(string message, IDictionary userInfo)
    {
        Notification notification = Pool<Notification>.Instantiate();
        notification.message = message;
        notification.userInfo = userInfo;

        PostNotification(notification);
    }

    public void PostNotification(string message, IDictionary userInfo, float delay)
    {
        Notification notification = Pool<Notification>.Instantiate();
        notification.message = message;
        notification.userInfo = userInfo;

        float awakeTime = Time.time + delay;
        delayings.Add(new Delaying(notification, awakeTime));
    }

#endregion

    /// <summary>
    /// Drops queued delayed notifications before they fire, via the same deferred-removal pattern
    /// Update uses.
    /// </summary>
    public void PurgeAllNotifications()
    {
        foreach (Delaying delaying in delayings)
        {
            disposables.Add(delaying);
        }
        foreach (Delaying delaying in disposables)
        {
            delayings.Remove(delaying);
        }
        disposables.Clear();
    }

    private void ProcessNotification(Notification notification)
    {
        // ToArray snapshots the list so observers may add or remove registrations during dispatch
        // without breaking the loop.
        if (!string.IsNullOrEmpty(notification.message) && messageObservings.ContainsKey(notification.message))
        {
            foreach (Observing observing in messageObservings[notification.message].ToArray())
            {
                if (observing.Observe(notification.message, notification.sender)) observing.observer(notification);
            }
        }
        // Sender-keyed observers are called without the Observe filter, because their key already
        // guarantees the sender matches.
        if (notification.sender != null && senderObservings.ContainsKey(notification.sender))
        {
            foreach (Observing observing in senderObservings[notification.sender].ToArray())
            {
                observing.observer(notification);
            }
        }

        Pool<Notification>.Destroy(notification);
    }

    void Update()
    {
        // The snapshot lets callbacks post new delayed notifications during the loop; fired
        // entries are removed after it.
        foreach (Delaying delaying in delayings.ToArray())
        {
            if (delaying.awakeTime <= Time.time)
            {
                ProcessNotification(delaying.notification);

                disposables.Add(delaying);
            }
        }

        foreach (Delaying delaying in disposables)
        {
            delayings.Remove(delaying);
        }
        disposables.Clear();
    }

    protected class Observing
    {
        public Observer observer;
        public string message;
        public GameObject sender;

        public Observing(Observer observer, string message, GameObject sender)
        {
            this.observer = observer;
            this.message = message;
            this.sender = sender;
        }

        /// <summary>
        /// Example: registered for "Hit" with sender A, a "Hit" from B gives matchSender false and
        /// the observer is skipped; registered for "Hit" with no sender, any "Hit" matches.
        /// </summary>
        public bool Observe(string message, GameObject sender)
        {
            bool matchMessage = this.message.Equals(message);
            bool matchSender = this.sender == sender;

            if ((string.IsNullOrEmpty(this.message)) && (this.sender == null))
            {
                return false;
            }
            else if (string.IsNullOrEmpty(this.message))
            {
                return matchSender;
            }
            else if (this.sender == null)
            {
                return matchMessage;
            }
            else
            {
                return matchSender && matchMessage;
            }
        }
    }

    protected class Delaying
    {
        public Notification notification;
        public float awakeTime;

        public Delaying(Notification notification, float awakeTime)
        {
            this.notification = notification;
            this.awakeTime = awakeTime;
        }
    }
}
