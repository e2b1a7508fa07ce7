/*
 * Feeds push messages in as JSON through AzurePushNotificationManager.OnMessageReceived and checks
 * what the stub NotificationManagerCompat posted. Posted and the generator table are static and
 * shared, so each test filters by its own fresh group GUID. The tests cover single notifications,
 * pushes combined by group and pattern into inbox or messaging style, a pattern that never
 * combines and brings a group summary, and what a tap does: run a deep-link script on the page, or
 * only clear the start parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Support.V4.App;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.AzurePushNotification;
using tapp.Droid.NotificationsManager;
using tapp.Helpers;
using tapp.modelsfromserver;
using Xunit;

namespace tapp.Droid.Tests
{
    public class PushNotificationTests
    {
        /// <summary>
        /// SaveInfo defaults to an empty string and ContentTitle to null, as when the server leaves
        /// them out.
        /// </summary>
        private static void Push(string group, string pattern, string title, string value, NotificationStyle style, string saveInfo = "", string contentTitle = null)
        {
            var push = new PushNotification { Group = group, CombiningPattern = pattern, Title = title, Value = value, NotificationStyle = style, SaveInfo = saveInfo, ContentTitle = contentTitle };
            AzurePushNotificationManager.OnMessageReceived(new Dictionary<string, object> { { "message", JsonConvert.SerializeObject(push) } });
        }

        /// <summary>
        /// The group summary carries the same group, so it is counted here too.
        /// </summary>
        private static List<KeyValuePair<int, Notification>> Posted(string group)
            => NotificationManagerCompat.Posted.Where(p => p.Value.Group == group).ToList();

        /// <summary>
        /// A new GUID per test keeps notifications left by earlier tests out of the counts.
        /// </summary>
        private static string NewGroup() => Guid.NewGuid().ToString();

        [Fact]
        public void PushMessagePostsNotificationWithItsTitleAndText()
        {
            Device.Start();
            var group = NewGroup();

            Push(group, "p1", "Anna", "Hallo", NotificationStyle.BigStyle);

            var notification = Assert.Single(Posted(group)).Value;
            Assert.Equal("Anna", notification.ContentTitle);
            Assert.Equal("Hallo", Assert.IsType<NotificationCompat.BigTextStyle>(notification.Style).Text);
        }

        [Fact]
        public void SameGroupAndPatternCombineIntoOneInboxNotification()
        {
            Device.Start();
            var group = NewGroup();

            Push(group, "p1", "Neu", "Erste", NotificationStyle.InboxStyle);
            Push(group, "p1", "Neu", "Zweite", NotificationStyle.InboxStyle);

            var notification = Assert.Single(Posted(group)).Value;
            // The two pushes merge into one notification whose title counts them.
            Assert.Equal("2 neue Benachrichtigungen", notification.ContentTitle);
            var style = Assert.IsType<NotificationCompat.InboxStyle>(notification.Style);
            Assert.Equal(new[] { "Erste", "Zweite" }, style.Lines);
            Assert.Equal("2 neue Benachrichtigungen", style.SummaryText);
        }

        [Fact]
        public void EmptyPatternNeverCombinesAndSecondOfGroupPostsSummary()
        {
            Device.Start();
            var group = NewGroup();
            // Used as the pattern, Guid.Empty keeps each push a separate notification.
            var empty = Guid.Empty.ToString();

            Push(group, empty, "A", "eins", NotificationStyle.MediaStyle, contentTitle: "Titel");
            Assert.Single(Posted(group));
            Push(group, empty, "B", "zwei", NotificationStyle.MediaStyle);

            var posted = Posted(group);
            // Two single notifications plus the group summary, posted once the second push
            // arrived.
            Assert.Equal(3, posted.Count);
            var single = posted.Where(p => !p.Value.GroupSummary).Select(p => p.Value).ToList();
            Assert.Equal(new[] { "eins", "zwei" }, single.Select(n => n.ContentText));
            // An explicit ContentTitle wins over Title for the first notification ("Titel", not
            // "A").
            Assert.Equal("Titel", single[0].ContentTitle);
            var summary = Assert.Single(posted, p => p.Value.GroupSummary).Value;
            Assert.Equal("2 neue ", Assert.IsType<NotificationCompat.InboxStyle>(summary.Style).SummaryText);
        }

        [Fact]
        public void MessageStyleShowsEachMessageWithItsSender()
        {
            Device.Start();
            var group = NewGroup();
            // The timestamps must fall between this moment and the check, so they are taken when
            // the message is received.
            var before = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            Push(group, "chat", "Anna", "Hallo", NotificationStyle.MessageStyle);
            Push(group, "chat", "Ben", "Hi", NotificationStyle.MessageStyle);

            var notification = Assert.Single(Posted(group)).Value;
            Assert.Equal("2 neue Nachrichten", notification.ContentTitle);
            var style = Assert.IsType<NotificationCompat.MessagingStyle>(notification.Style);
            // The first sender becomes the conversation's user.
            Assert.Equal("Anna", style.User.Name);
            Assert.Equal(new[] { "Anna: Hallo", "Ben: Hi" }, style.Messages.Select(m => $"{m.Person.Name}: {m.Text}"));
            Assert.All(style.Messages, m => Assert.InRange(m.Timestamp, before, DateTimeOffset.Now.ToUnixTimeMilliseconds()));
        }

        [Fact]
        public void TapDeepLinksIntoPageAndTakesGeneratorOutOfGroup()
        {
            var webView = Device.WebView;
            var group = NewGroup();
            Push(group, "p1", "Neu", "Text", NotificationStyle.BigStyle, "orders/42");
            var id = Assert.Single(Posted(group)).Key;
            // A second push into another group comes last, so the script proves that a tap uses
            // the tapped notification's own SaveInfo, not the latest push's.
            Push(NewGroup(), "p1", "Neu", "Text", NotificationStyle.BigStyle, "orders/99");

            NotificationManagerCompat.Tap(id);

            var script = webView.Scripts.Last();
            Assert.StartsWith("window.invokeJSFromCSharpAction(", script);
            // Removing the call prefix and the closing bracket leaves the SaveInfo JSON.
            var saveInfo = JObject.Parse(script.Substring("window.invokeJSFromCSharpAction(".Length).TrimEnd(')'));
            Assert.Equal("tapp.ModelsFromXamarin.DeepLinking", (string)saveInfo["Type"]);
            Assert.Equal("orders/42", (string)saveInfo["Content"]["Link"]);
            var generators = AndroidNotificationManager.NotificationGenerators[group];
            // The generators stay keyed by group, and emptying them happens asynchronously after
            // the tap, hence the wait of up to 5 s.
            Assert.True(SpinWait.SpinUntil(() => generators.Count == 0, 5000));
        }

        [Fact]
        public void TapWithStartParameterOnlyClearsIt()
        {
            var webView = Device.WebView;
            var group = NewGroup();
            Push(group, "p1", "Neu", "Text", NotificationStyle.BigStyle, "orders/43");
            // Counted before the tap, to show that the tap adds no script.
            var scripts = webView.Scripts.Count;
            // StartParametr is static and shared; the tap itself resets it to empty, which leaves
            // it clean for other tests.
            AppConstants.StartParametr = "orders/1";

            NotificationManagerCompat.Tap(Assert.Single(Posted(group)).Key);

            Assert.Equal("", AppConstants.StartParametr);
            Assert.Equal(scripts, webView.Scripts.Count);
        }
    }
}
