// Stand-in for the notification tray behind Plugin.LocalNotifications (not served here): a shown
// notification is printed on standard output.
using System;

namespace Plugin.LocalNotifications
{
    public static class CrossLocalNotifications
    {
        public static LocalNotifications Current { get; } = new LocalNotifications();
    }

    public class LocalNotifications
    {
        public void Show(string title, string body)
        {
            Console.WriteLine($"[notification] {title}: {body}");
        }
    }
}
