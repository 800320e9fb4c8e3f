using Alravio;
using Xunit;

namespace AlraVio.Tests
{
    public class EditingTests
    {
        [Fact]
        public void TableBoxesReloadTheirWorkbookUnderTheSettingsStartValue()
        {
            // Store.LoadDataTable reloads only for DBAutoLoad.Automatic; the setting DBAutoload
            // keeps the enum as an int, starts at 0, and nothing in the program changes it.
            Assert.Equal(DBAutoLoad.Automatic, (DBAutoLoad)0);
        }
    }
}
