using Xunit;

public class Md5Tests
{
    [Fact]
    public void MD5EncodeGivesLowercaseHexAndEmptyForEmpty()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5.MD5Encode("abc"));
        Assert.Equal(string.Empty, Md5.MD5Encode(""));
    }
}
