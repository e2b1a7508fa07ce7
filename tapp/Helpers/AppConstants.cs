namespace tapp.Helpers
{
    public static class AppConstants
    {
        // Platzhalter: die echten Werte des Notification Hubs gehören nicht ins Repository.
        public const string ListenConnectionString = "Endpoint=sb://<namespace>.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<key>";
        public const string NotificationHubName = "<hub>";

        public static string StartParametr = "";

        // Die Angular-Seite auf diesem Rechner.
        public const string WebAppUrl = "http://localhost:4200/";
    }
}
