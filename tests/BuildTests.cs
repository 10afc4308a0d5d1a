/*
 * Covers code that runs without a database: the process card's serial encoding and ClsPub's value
 * conversions.
 */
using System;
using DAL;
using Pub_Class;
using Xunit;

namespace Tests
{
    // What needs no database: the process card's base-34 serials and ClsPub's conversions.
    public class BuildTests
    {
        [Fact]
        public void ProcessCardSerialsAreBase34WithoutIAndO()
        {
            ClsSc_ProcessExchangeBill oBill = new ClsSc_ProcessExchangeBill();
            // The digits run 0-9, A-H, J-N and P-Z, 34 in all. GetCodeByNum(n, 1) writes n - 1 in
            // four places, so 18 gives 17 = H, 19 gives 18 = J and 35 gives 34 = "10".
            Assert.Equal("0001", oBill.GetCodeByNum(2, 1));
            Assert.Equal("000H", oBill.GetCodeByNum(18, 1));
            Assert.Equal("000J", oBill.GetCodeByNum(19, 1));
            Assert.Equal("0010", oBill.GetCodeByNum(35, 1));
            // GetNewCodeByNum(n, 1, len) writes n itself, padded to len: 34 is "10", and 34*34 - 1
            // = 1155 = 33*34 + 33 is "ZZ".
            Assert.Equal("000010", oBill.GetNewCodeByNum(34, 1, 6));
            Assert.Equal("0000ZZ", oBill.GetNewCodeByNum(34 * 34 - 1, 1, 6));
        }

        [Fact]
        public void ConversionsGiveEmptyValuesInsteadOfErrors()
        {
            // DBNull, null, empty text and non-numeric text each give the type's empty value: 0,
            // false or DateTime.MinValue.
            foreach (object oValue in new object[] { DBNull.Value, null, "", "abc" })
            {
                Assert.Equal(0, ClsPub.isLong(oValue));
                Assert.Equal(0, ClsPub.isDoule(oValue));
                Assert.False(ClsPub.isBool(oValue));
                Assert.Equal(DateTime.MinValue, ClsPub.isDate(oValue));
            }
            Assert.Equal("", ClsPub.isStrNull(DBNull.Value));
            Assert.Equal(12, ClsPub.isLong("12"));
            Assert.Equal(1.5, ClsPub.isDoule("1.5"));
            // isBool accepts a non-zero long as well as the text "True"; BoolToString writes true
            // as "1".
            Assert.True(ClsPub.isBool(1L));
            Assert.True(ClsPub.isBool("True"));
            Assert.Equal(new DateTime(2026, 12, 10), ClsPub.isDate("2026-12-10"));
            Assert.Equal("1", ClsPub.BoolToString(true));
        }
    }
}
