using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace Welririx.Incident.Tests
{
    // Categories and incident types where no console job test reaches their rules: a blank category name, a deleted
    // type that has tasks, and the workflow configuration kept in state.
    public class TypeDefinitionRuleTests : IClassFixture<StoreFixture>
    {
        [Fact]
        public void ACategoryNeedsAName()
        {
            // A name of only whitespace counts as blank.
            Assert.True(new IncidentCategory { CategoryName = " " }.Add().HasFailed);
        }

        [Fact]
        public void DeletingAnUnusedTypeDeletesItsTasks()
        {
            var type = new IncidentType { IncidentCode = "UNUSED" };
            Assert.True(type.Add().IsSuccess);
            // The task belongs to the new type, which nothing else uses.
            var task = new IncidentTask { TaskCode = "SWEEP" };
            ((IIncidentTask)task).IncidentType = type;
            Assert.True(task.Add().IsSuccess);
            Assert.True(type.Delete().IsSuccess);
            // After the type is deleted, loading its tasks finds no data.
            Assert.True(new IncidentTaskCollection { IncidentType = type.IncidentTypeKey }.Load().IsNoDataFound);
        }

        // The console keeps the loaded workflow configuration in its state, which a session may serialize.
        [Fact]
        public void TheWorkflowConfigurationCanBeSerialized()
        {
            var config = new IncWorkFlowConfig();
            // The configuration is read from the site's web folder.
            Assert.True(config.Load(Path.Combine(Site.Root, "web")).IsSuccess);
            // Serialize throws if any part of the loaded configuration cannot be serialized. Not
            // throwing is the pass.
            new BinaryFormatter().Serialize(new MemoryStream(), config);
        }
    }
}
