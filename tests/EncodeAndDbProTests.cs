/*
 * Checks the order-number token and DbPro's error reporting. A token from GetEncodePro reads back
 * as the same number, and one changed character or a wrong check sum reads as empty text.
 */
using System.Data;
using Encryption.Keys;
using GeoWcfLibrary;
using GeoWcfLibrary.ordroute;
using Xunit;

public class EncodeAndDbProTests
{
    [Fact]
    public void TokenReadsBackAsTheNumber()
    {
        string token = new Encode().GetEncodePro("P100");

        Assert.Equal("P100", Encode.Decryption(token));
    }

    [Fact]
    public void TokenWithWrongSumOrChangedCharacterReadsAsEmpty()
    {
        // Encrypting directly with the key gives a well-formed token whose text fails Encode's sum
        // check.
        string wrongSum = new Key().Encryption(256, "P100,12345699");
        string token = new Encode().GetEncodePro("P100");
        string changed = token.Substring(0, 10) + (token[10] == '0' ? '1' : '0') + token.Substring(11);

        Assert.Equal("", Encode.Decryption(wrongSum));
        Assert.Equal("", Encode.Decryption(changed));
    }

    [Fact]
    public void GetDataReportsConnectionAndStatementErrors()
    {
        DataTable dt;

        // Nothing listens on port 1, so the connection fails. GetData returns its error text and
        // leaves dt null.
        string noServer = new DbPro().GetData("Driver={SQL Server};Server=127.0.0.1;Port=1;Database=brims;UID=sa;PWD=x;", "SELECT 1", out dt);
        Assert.Equal("FRIMS Database Connection Error.", noServer);
        Assert.Null(dt);

        string badSql = new DbPro().GetData(DbPro.db_frims, "SELECT * FROM Brims.dbo.NoSuchTable", out dt);
        Assert.Equal("Error for FRIMS Database Get Data Operation.", badSql);
        Assert.Null(dt);
    }
}
