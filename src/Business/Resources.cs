namespace Welririx.Incident
{
    // Dialog sizes and titles of the module's pages (the suite generated these from .resx files).
    public static class CompleteIncidentTasksRes
    {
        public static int height = 300;
        public static string title = "Complete Incident Tasks";
        public static int width = 500;
    }

    public static class ConditionFormulaPopupRes
    {
        public static int height = 400;
        public static int width = 600;
    }

    public static class CreateAssetEntriesRes
    {
        public static int height = 400;
        public static string title = "Asset Entry";
        public static int width = 600;
    }
}
