using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Xunit;

namespace Welririx.Incident.Tests
{
    // Incidents: saving, querying by path, transactions, links and task completion, as the create, lookup and
    // viewer applets use them.
    public class IncidentRuleTests : IClassFixture<StoreFixture>
    {
        readonly StoreFixture store;
        public IncidentRuleTests(StoreFixture store) { this.store = store; }

        static Incident AddIncident()
        {
            var incident = new Incident();
            Assert.True(incident.Add().IsSuccess);
            return incident;
        }

        static IncidentTaskInfo AddTask(Incident incident, string code)
        {
            var task = new IncidentTaskInfo { TaskCode = code };
            ((IIncidentTaskInfo)task).Incident = incident;
            Assert.True(task.Add().IsSuccess);
            return task;
        }

        [Fact]
        public void APathQueryWithAWildcardFollowsAChildCollection()
        {
            var incident = new Incident { ProcessCollectionsRecursively = true };
            incident.IncidentType.IncidentTypeKey = 2;   // POTHOLE in the seed
            var vehicle = new IncidentVehicles();
            vehicle.VINNumber.Code = "1FTVIN0042";
            incident.VehiclesIncKey.Add(vehicle);
            Assert.True(incident.Add().IsSuccess);
            AddIncident();

            var where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("Incident", "IncidentVehicles.VINNumber.Code", ComparisonOperator.EqualsWithWildcard, "1ftvin*"));
            DataTable rows = DataStore.Query("Incident", new[] { "Incident.IncidentKey", "Incident.IncidentType.IncidentCode" }, where, (string)null);

            Assert.Equal(new[] { "Incident.IncidentKey", "Incident.IncidentType.IncidentCode" }, rows.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Single(rows.Rows.Cast<DataRow>());
            Assert.Equal(incident.IncidentKey, Convert.ToInt32(rows.Rows[0][0]));
            Assert.Equal("POTHOLE", rows.Rows[0][1]);
        }

        [Fact]
        public void ARolledBackTransactionLeavesTheDataFileUnchanged()
        {
            AddIncident();
            byte[] before = File.ReadAllBytes(store.DataFile);
            var problem = new IncidentProblem { Code = "FLOOD" };
            problem.GetProvider().BeginTransaction("AddProblem");
            Assert.True(problem.Add().IsSuccess);
            problem.GetProvider().Rollback("AddProblem");
            Assert.Equal(before, File.ReadAllBytes(store.DataFile));
            Assert.True(new IncidentProblem { Code = "FLOOD" }.LoadByID().IsNoDataFound);
        }

        [Fact]
        public void UpdateRecordsWhoChangedTheIncidentAndWhen()
        {
            Incident incident = AddIncident();
            Assert.True(incident.Update().IsSuccess);
            Assert.Equal(UserInfo.Current.Employee.EmployeeID, incident.LastModifiedBy);
            Assert.True(DateTime.Now - incident.LastModifiedDateTime < TimeSpan.FromMinutes(1));
        }

        static int[] LinkedTo(Incident viewed)
        {
            var linked = new IncidentCollection { IncidentLink = viewed.IncidentKey };
            linked.Load();
            return linked.Cast<Incident>().Select(i => i.IncidentKey).ToArray();
        }

        [Fact]
        public void LinkIncidentLinksTheIncidentToTheViewedOne()
        {
            Incident viewed = AddIncident(), other = AddIncident();
            string message = "";
            Assert.True(other.LinkIncident(new ArrayList { other.IncidentKey }, viewed.IncidentKey, ref message).IsSuccess);
            Assert.Equal("", message);
            Assert.Equal(new[] { other.IncidentKey }, LinkedTo(viewed));
            var where = new DBOperativeCollection();
            where.Add(new IDOperativeByCommonID("Incident", "Incident.IncidentLink.IncidentKey", ComparisonOperator.Equals, viewed.IncidentKey));
            Assert.Equal(other.IncidentKey, Convert.ToInt32(DataStore.Query("Incident", new[] { "Incident.IncidentKey" }, where, (string)null).Rows[0][0]));
        }

        [Fact]
        public void LinkIncidentWithActionOneRemovesTheLink()
        {
            Incident viewed = AddIncident(), other = AddIncident();
            string message = "";
            other.LinkIncident(new ArrayList { other.IncidentKey }, viewed.IncidentKey, ref message);
            Assert.True(other.LinkIncident(new ArrayList { other.IncidentKey }, 1, ref message).IsSuccess);
            Assert.Empty(LinkedTo(viewed));
        }

        [Fact]
        public void LinkIncidentRefusesToLinkAnIncidentToItself()
        {
            Incident viewed = AddIncident();
            string message = "";
            viewed.LinkIncident(new ArrayList { viewed.IncidentKey }, viewed.IncidentKey, ref message);
            Assert.NotEqual("", message);
            Assert.Empty(LinkedTo(viewed));
        }

        [Fact]
        public void CompleteIncidentTasksCompletesTheOpenTasksAndKeepsTheDoneOnes()
        {
            Incident incident = AddIncident();
            IncidentTaskInfo open = AddTask(incident, "INSPECT"), done = AddTask(incident, "PATCH");
            done.CompletedDate = new DateTime(2020, 1, 2);
            done.Update();
            var tasks = new IncidentTaskInfoCollection { Incident = incident.IncidentKey };
            tasks.Load();

            Assert.True(tasks.CompleteIncidentTasks("MJONES", new DateTime(2024, 5, 6)).IsSuccess);
            open.LoadByKey();
            done.LoadByKey();
            Assert.Equal(new DateTime(2024, 5, 6), open.CompletedDate);
            Assert.Equal("MJONES", open.CompletedBy.EmployeeID);
            Assert.Equal(new DateTime(2020, 1, 2), done.CompletedDate);
        }

        [Fact]
        public void CompleteIncidentTasksFailsForAnUnknownEmployeeAndSavesNothing()
        {
            IncidentTaskInfo task = AddTask(AddIncident(), "INSPECT");
            var tasks = new IncidentTaskInfoCollection();
            tasks.Add(task);
            Assert.True(tasks.CompleteIncidentTasks("NOBODY", DateTime.Today).HasFailed);
            task.LoadByKey();
            Assert.Equal(DateTime.MinValue, task.CompletedDate);
        }
    }
}
