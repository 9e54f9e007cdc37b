/*
 * Declares static methods that take a notification message with a time of day or a date, and one
 * to clear them; every body is empty.
 */
using System;

public class NotificationHelper
{
    public static void NotificationMessage(string message, int hour, int minute, bool isRepeatDay)
    {

    }

    public static void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
    {

    }

    public static void CleanNotification() { }
}
