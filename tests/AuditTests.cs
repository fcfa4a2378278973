using System.IO;
using System.Runtime.Serialization;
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

    [Fact]
    public void ATypeGoesThroughTheDataContractSerializerUnderItsContractName()
    {
        var serializer = new DataContractSerializer(typeof(AuditItemType));
        var stream = new MemoryStream();
        serializer.WriteObject(stream, AuditItemType.ExcelFormula);
        Assert.Contains("<AuditTrailColumn xmlns=\"http://fenladex.com/erm\"", new StreamReader(new MemoryStream(stream.ToArray())).ReadToEnd());
        stream.Position = 0;
        Assert.Equal(AuditItemType.ExcelFormula, serializer.ReadObject(stream));
    }
}
