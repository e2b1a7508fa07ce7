using System.Collections.Generic;
using Android.Support.V4.App;
using Newtonsoft.Json;
using Plugin.AzurePushNotification;
using tapp.modelsfromserver;
using Xunit;

namespace tapp.Droid.Tests
{
    public class PushNotificationTests
    {
        [Fact]
        public void PushMessagePostsNotificationWithItsTitleAndText()
        {
            Device.Start();
            var push = new PushNotification { Group = "first", CombiningPattern = "p1", Title = "Anna", Value = "Hallo", NotificationStyle = NotificationStyle.BigStyle };

            AzurePushNotificationManager.OnMessageReceived(new Dictionary<string, object> { { "message", JsonConvert.SerializeObject(push) } });

            var notification = Assert.Single(NotificationManagerCompat.Posted.Values, n => n.Group == "first");
            Assert.Equal("Anna", notification.ContentTitle);
            Assert.Equal("Hallo", Assert.IsType<NotificationCompat.BigTextStyle>(notification.Style).Text);
        }
    }
}
