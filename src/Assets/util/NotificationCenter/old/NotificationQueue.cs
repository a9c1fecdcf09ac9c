/*
 * Scene singleton that holds notifications until they are posted on request. Each Dequeue overload
 * finds the first queued item that matches (any item, by message, by sender, or both), removes it,
 * posts it through NotificationCenter and returns true; it returns false when nothing matches.
 * Clear hands the items still queued back to Pool, and OnDestroy calls Clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationQueue : SceneSingleton<NotificationQueue>
{
    List<Notification> items = new List<Notification>();

    public void Enqueue(Notification notification)
    {
        items.Add(notification);
    }

    public bool Dequeue()
    {
        // The predicate accepts every item, so this is plain first-in, first-out order.
        Notification dequeued = items.Find(item =>
        {
            return true;
        });

        // When nothing matches, Find yields null and Remove fails, so nothing is posted.
        if (items.Remove(dequeued))
        {
            SceneSingleton<NotificationCenter>.Instance.PostNotification(dequeued);
            return true;
        }

        return false;
    }

    public bool Dequeue(string message)
    {
        Notification dequeued = items.Find(item =>
        {
            return item.message == message;
        });

        if (items.Remove(dequeued))
        {
            SceneSingleton<NotificationCenter>.Instance.PostNotification(dequeued);
            return true;
        }

        return false;
    }

    public bool Dequeue(GameObject sender)
    {
        Notification dequeued = items.Find(item =>
        {
            return item.sender == sender;
        });

        if (items.Remove(dequeued))
        {
            SceneSingleton<NotificationCenter>.Instance.PostNotification(dequeued);
            return true;
        }

        return false;
    }

    public bool Dequeue(string message, GameObject sender)
    {
        Notification dequeued = items.Find(item =>
        {
            return item.message == message && item.sender == sender;
        });

        if (items.Remove(dequeued))
        {
            SceneSingleton<NotificationCenter>.Instance.PostNotification(dequeued);
            return true;
        }

        return false;
    }

    public void Clear()
    {
        items.ForEach(item =>
        {
            // Only items still in the queue go back to the pool; items already dequeued are not
            // returned here.
            Pool<Notification>.Destroy(item);
        });

        items.Clear();
    }

    void OnDestroy()
    {
        Clear();
    }
}
