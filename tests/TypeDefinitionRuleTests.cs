using System.Linq;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.Incident.Tests
{
    // Categories and incident types, as the incident-type console uses them.
    public class TypeDefinitionRuleTests : IClassFixture<StoreFixture>
    {
        static IncidentCategory AddCategory(string name, int parent)
        {
            var category = new IncidentCategory { CategoryName = name };
            category.ParentCategory.IncidentCategoryKey = parent;
            Assert.True(category.Add().IsSuccess);
            return category;
        }

        static IncidentType AddType(string code)
        {
            var type = new IncidentType { IncidentCode = code };
            Assert.True(type.Add().IsSuccess);
            return type;
        }

        [Fact]
        public void CategoriesAddedUnderAParentAreLoadedByItSortedByName()
        {
            int parent = AddCategory("Bridges", 1).IncidentCategoryKey;
            AddCategory("Rails", parent);
            AddCategory("Deck", parent);
            var children = new IncidentCategoryCollection { ParentCategory = parent };
            children.SetOrderBy("CategoryName", OrderByDirection.Ascending);
            children.Load();
            Assert.Equal(new[] { "Deck", "Rails" }, children.Cast<IncidentCategory>().Select(c => c.CategoryName));
        }

        [Fact]
        public void ACategoryNameIsUsedOnceInTheTree()
        {
            int parent = AddCategory("Parks", 1).IncidentCategoryKey;
            var again = new IncidentCategory { CategoryName = "parks" };
            again.ParentCategory.IncidentCategoryKey = parent;
            Assert.True(again.Add().HasFailed);
        }

        [Fact]
        public void ACategoryNeedsAName()
        {
            Assert.True(new IncidentCategory { CategoryName = " " }.Add().HasFailed);
        }

        [Fact]
        public void LoadByIDFindsATypeByItsCodeAndASecondTypeWithTheCodeIsRefused()
        {
            int key = AddType("SINKHOLE").IncidentTypeKey;
            var found = new IncidentType { IncidentCode = "SINKHOLE" };
            Assert.True(found.LoadByID().IsSuccess);
            Assert.Equal(key, found.IncidentTypeKey);
            Assert.True(new IncidentType { IncidentCode = "SINKHOLE" }.Add().HasFailed);
        }

        [Fact]
        public void InquireTellsWhetherACodeIsTaken()
        {
            AddType("TAKEN");
            Assert.True(new IncidentType { IncidentCode = "TAKEN" }.Inquire().IsSuccess);
            Assert.True(new IncidentType { IncidentCode = "FREE" }.Inquire().IsNoDataFound);
        }

        [Fact]
        public void LoadFindsARecordByTheCodeGivenElseByTheKey()
        {
            var incident = new Incident();
            incident.Problem.Code = "PH";
            Assert.True(incident.Problem.Load().IsSuccess);
            Assert.Equal("Pothole", incident.Problem.Description);
            var category = new IncidentCategory { IncidentCategoryKey = 2 };
            Assert.True(category.Load().IsSuccess);
            Assert.Equal("Roads", category.CategoryName);
        }

        [Fact]
        public void AnUnsetReferenceReadsKeyOne()
        {
            var type = new IncidentType { IncidentTypeKey = AddType("NOCATEGORY").IncidentTypeKey };
            type.LoadByKey();
            Assert.Equal(1, type.Category.IncidentCategoryKey);
        }

        [Fact]
        public void LoadByKeyWordGivesTheTypesWhoseCodeContainsIt()
        {
            AddType("KWSIGN");
            AddType("OLDKWROAD");
            AddType("OTHER");
            var types = new IncidentTypeCollection();
            Assert.True(types.LoadByKeyWord("kw").IsSuccess);
            Assert.Equal(new[] { "KWSIGN", "OLDKWROAD" }, types.Cast<IncidentType>().Select(t => t.IncidentCode));
        }

        [Fact]
        public void LoadByKeyWordAnswersNoDataFoundWhenNoCodeContainsIt()
        {
            Assert.True(new IncidentTypeCollection().LoadByKeyWord("NOSUCHCODE").IsNoDataFound);
        }

        [Fact]
        public void ATypeThatIncidentsUseIsNotDeleted()
        {
            IncidentType type = AddType("INUSE");
            var incident = new Incident();
            incident.IncidentType.IncidentTypeKey = type.IncidentTypeKey;
            Assert.True(incident.Add().IsSuccess);
            Assert.Equal(IncidentType.InUse, type.Delete().Code);
            Assert.True(new IncidentType { IncidentCode = "INUSE" }.LoadByID().IsSuccess);
        }

        [Fact]
        public void DeletingAnUnusedTypeDeletesItsTasks()
        {
            IncidentType type = AddType("UNUSED");
            var task = new IncidentTask { TaskCode = "SWEEP" };
            ((IIncidentTask)task).IncidentType = type;
            Assert.True(task.Add().IsSuccess);
            Assert.True(type.Delete().IsSuccess);
            Assert.True(new IncidentTaskCollection { IncidentType = type.IncidentTypeKey }.Load().IsNoDataFound);
        }
    }
}
