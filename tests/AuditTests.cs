using Fenladex.Common.AuditItems;
using Xunit;

public class AuditTests
{
    [Fact]
    public void TextGivesTheLabelOfATypeAndACondition()
    {
        Assert.Equal("External Data Connection", Audit.Text(AuditItemType.ExcelDataConnection));
        Assert.Equal("No Change", Audit.Text(KeyItemCondition.NoChange));
        Assert.Null(Audit.Text(AuditItemType.None));
    }
}
