/*
 * Works on Settings.Default directly, without TestEnvironment, so no folders or server are set up.
 * Log entries and the four id lists must survive Settings.Default.Reload, which reads the saved
 * values back and drops unsaved changes; this proves that each Log, Add and Remove call saves its
 * change. The last test reads one string and the icon from the resources.
 */
using calsaRa.Controller;
using calsaRa.Properties;
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Xunit;

namespace calsaRa.Tests
{
    public class LogAndDataControllerTests
    {
        [Fact]
        public void LogEntryHasItsTimeAndIsKeptAfterReload()
        {
            // The Guid makes the entry unique, so the last entry can only be this one.
            var message = "entry " + Guid.NewGuid();
            LogController.Log(message);
            Settings.Default.Reload();

            var entry = Settings.Default.Log_AllEntries.Cast<string>().Last();
            Assert.EndsWith(" " + message, entry);
            // Each entry starts with a 19-character local timestamp in the form yyyy-MM-dd
            // HH:mm:ss, followed by a space and the message.
            var time = DateTime.ParseExact(entry.Substring(0, 19), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.InRange(DateTime.Now - time, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void IdIsAddedToAndRemovedFromEachList()
        {
            var data = DataController.instance;
            // Each tuple pairs a DataController add and remove method with the persisted list they
            // change, so one loop covers all four lists.
            var lists = new (Action<string> add, Action<string> remove, Func<StringCollection> list)[]
            {
                (data.AddJobId, data.RemoveJobId, () => Settings.Default.Data_Job_Ids_Processing),
                (data.AddOrderId, data.RemoveOrderId, () => Settings.Default.Data_Order_Ids_Processing),
                (data.AddLabelUrl, data.RemoveLabelUrl, () => Settings.Default.Data_Label_Url_Open),
                (data.AddOrderIdForShipmentData, data.RemoveOrderIdForShipmentData, () => Settings.Default.Data_Order_Ids_ShipmentData)
            };
            foreach (var (add, remove, list) in lists)
            {
                var id = Guid.NewGuid().ToString();
                add(id);
                // Adding the same id twice must leave a single entry.
                add(id);
                Settings.Default.Reload();
                Assert.Equal(1, list().Cast<string>().Count(entry => entry == id));

                var before = list().Cast<string>().ToList();
                // Removing an id that is not in the list leaves the list unchanged and does not
                // throw.
                remove("absent");
                Assert.Equal(before, list().Cast<string>());

                remove(id);
                Settings.Default.Reload();
                Assert.DoesNotContain(id, list().Cast<string>());
            }
        }

        [Fact]
        public void ResourcesReadAStringAndTheIcon()
        {
            // The resources hold the English menu text.
            Assert.Equal("Start automation", Resources.Menu_Item_Automatation_Start);
            Assert.NotNull(Resources.alneTro_Ball);
        }
    }
}
