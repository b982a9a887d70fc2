/*
 * Unit tests that call the incident domain objects directly, using the shared StoreFixture. They
 * check that LinkIncident refuses bad requests without changing the stored link. They also check
 * that completing a task list for an unknown employee code fails and writes no completion date.
 */
using System;
using System.Collections;
using Xunit;

namespace Welririx.Incident.Tests
{
    // The incidents' own rules where no job test reaches them: LinkIncident's refusals (the Related tab) and a task
    // completion by an unknown employee (the viewer's complete-tasks page).
    public class IncidentRuleTests : IClassFixture<StoreFixture>
    {
        /// <summary>
        /// Adds a new incident to the store and fails the test at once if the add does not succeed,
        /// so each test works on keys of its own.
        /// </summary>
        static Incident AddIncident()
        {
            var incident = new Incident();
            Assert.True(incident.Add().IsSuccess);
            return incident;
        }

        [Fact]
        public void LinkIncidentRefusesToLinkAnIncidentToItself()
        {
            Incident viewed = AddIncident();
            string message = "";
            // The same key is both the incident to link and the target, so the refusal is seen
            // only as a non-empty message.
            viewed.LinkIncident(new ArrayList { viewed.IncidentKey }, viewed.IncidentKey, ref message);
            Assert.NotEqual("", message);
            Assert.True(viewed.LoadByKey().IsSuccess);
            // Link key 1 is what an unlinked incident reads back after reloading, as the Related
            // tab's unlink also shows, so nothing was stored.
            Assert.Equal(1, viewed.IncidentLink.IncidentKey);
        }

        [Fact]
        public void LinkIncidentRefusesAnIncidentThatDoesNotExist()
        {
            Incident viewed = AddIncident(), other = AddIncident();
            string message = "";
            // The call reports success even though target 999 does not exist; the refusal appears
            // only as a message naming the missing key.
            Assert.True(other.LinkIncident(new ArrayList { other.IncidentKey }, 999, ref message).IsSuccess);
            Assert.Contains("999", message);
            message = "";
            // The reverse case: an unknown incident in the list (998) is linked to an existing
            // one, and the message must name 998.
            other.LinkIncident(new ArrayList { 998 }, viewed.IncidentKey, ref message);
            Assert.Contains("998", message);
            Assert.True(other.LoadByKey().IsSuccess);
            Assert.Equal(1, other.IncidentLink.IncidentKey);
        }

        [Fact]
        public void CompleteIncidentTasksFailsForAnUnknownEmployeeAndSavesNothing()
        {
            var task = new IncidentTaskInfo { TaskCode = "INSPECT" };
            ((IIncidentTaskInfo)task).Incident = AddIncident();
            Assert.True(task.Add().IsSuccess);
            var tasks = new IncidentTaskInfoCollection();
            tasks.Add(task);
            // The failure must be reported through the result's HasFailed flag.
            Assert.True(tasks.CompleteIncidentTasks("NOBODY", DateTime.Today).HasFailed);
            task.LoadByKey();
            // The reloaded completion date is still DateTime.MinValue, which shows the failed call
            // saved nothing.
            Assert.Equal(DateTime.MinValue, task.CompletedDate);
        }
    }
}
