// Stand-ins for the outside services the game calls: OneSignal push notifications, AppMetrica analytics and the
// ad network. Each keeps what it was given, prints it, and lets the host open a notification.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class OSNotificationPayload { public Dictionary<string, object> additionalData; }
public class OSNotification { public OSNotificationPayload payload; }
public class OSNotificationOpenedResult { public OSNotification notification; }

public static class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public static string appId;
    static NotificationOpened opened;
    public static readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    public class UnityBuilder
    {
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { opened = handler; return this; }
        /// <summary>
        /// EndInit only prints: no device is registered, so no push ever arrives, and the opened
        /// handler runs only when the host calls Open.
        /// </summary>
        public void EndInit() => Console.WriteLine("[push] started for app " + appId);
    }

    public static UnityBuilder StartInit(string id) { appId = id; return new UnityBuilder(); }
    public static void SendTag(string key, string value) { tags[key] = value; Console.WriteLine("[push] tag " + key + " = " + value); }

    /// <summary>The host: the player opens a notification that carries this additional data.</summary>
    public static void Open(Dictionary<string, object> additionalData) =>
        opened?.Invoke(new OSNotificationOpenedResult { notification = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData } } });
}

public class AppMetrica
{
    public static readonly AppMetrica Instance = new AppMetrica();
    public readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

    public void ReportEvent(string message) => ReportEvent(message, null);

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        events.Add(new KeyValuePair<string, Dictionary<string, object>>(message, parameters));
        Console.WriteLine("[analytics] " + message + (parameters == null ? "" : " " + Show(parameters)));
    }

    static string Show(object v) =>
        v is Dictionary<string, object> d ? "{" + string.Join(", ", d.Select(p => p.Key + ": " + Show(p.Value))) + "}"
        : v is IEnumerable e && !(v is string) ? "[" + string.Join(" ", e.Cast<object>()) + "]" : v + "";
}

public static class AdService
{
    public const string Network = "stand-in";
    public static int shown;

    public static void ShowInterstitial() { shown++; Console.WriteLine("[ad] full-screen ad shown (nothing displayed)"); }
}
