using Xunit;

namespace Welririx.Incident.Tests
{
    // Categories and incident types where no console job test reaches their rules: a blank category name, and a
    // deleted type that has tasks.
    public class TypeDefinitionRuleTests : IClassFixture<StoreFixture>
    {
        [Fact]
        public void ACategoryNeedsAName()
        {
            Assert.True(new IncidentCategory { CategoryName = " " }.Add().HasFailed);
        }

        [Fact]
        public void DeletingAnUnusedTypeDeletesItsTasks()
        {
            var type = new IncidentType { IncidentCode = "UNUSED" };
            Assert.True(type.Add().IsSuccess);
            var task = new IncidentTask { TaskCode = "SWEEP" };
            ((IIncidentTask)task).IncidentType = type;
            Assert.True(task.Add().IsSuccess);
            Assert.True(type.Delete().IsSuccess);
            Assert.True(new IncidentTaskCollection { IncidentType = type.IncidentTypeKey }.Load().IsNoDataFound);
        }
    }
}
