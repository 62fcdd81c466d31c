using GalteVio.Enums;
using Xunit;

namespace GalteVio.Tests
{
    public class EnumListTests
    {
        [Fact]
        public void DescriptionOfNamedMemberAndNoneForUnnamedValue()
        {
            Assert.Equal("English", EnumList.GetEnumDescription(EnumList.LanguageEnums.en));
            Assert.Null(EnumList.GetEnumDescription((EnumList.LanguageEnums)7));
            Assert.Equal("ResultRFIDList", EnumList.GetEnumDescription(EnumList.KeyValue.TraDanhSachKetQua));
            Assert.Equal("NFCMessageReceived_Product", EnumList.GetEnumDescription(EnumList.KeyValue.NhapSanPham));
        }
    }
}
