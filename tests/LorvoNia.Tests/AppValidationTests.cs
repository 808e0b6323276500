/*
 * Checks the static rules in App_Validation directly, with no server or phone. The rules are:
 * Iraqi phone numbers by length and prefix, a minimum age of fourteen given as a date or as a
 * number, an exact password match, one of two sex values, and a trip time far enough ahead of now.
 */
using System;
using LorvoNia.Helpers;
using Xunit;

namespace LorvoNia.Tests
{
    // Job 18: the rules of Helpers/App_Validation.
    public class AppValidationTests
    {
        /// <summary>
        /// Each length has its own prefix form: 11 digits start with 0, 10 digits without it, and
        /// 15 digits with 00964. A 76 after the prefix fails in all three, and 12 digits fail
        /// outright.
        /// </summary>
        [Theory]
        [InlineData("07901234567", true)]      // 11 digits, 079
        [InlineData("07601234567", false)]     // 11 digits, no network starts 076
        [InlineData("7701234567", true)]       // 10 digits, 77
        [InlineData("7601234567", false)]      // 10 digits, 76
        [InlineData("009647501234567", true)]  // 15 digits, 0096475
        [InlineData("009647601234567", false)] // 15 digits, 0096476
        [InlineData("079012345678", false)]    // 12 digits
        public void PhoneNumbersOfIraqiNetworksInEachLength(string phone, bool valid)
        {
            Assert.Equal(valid, App_Validation.validatePhoneNumber(phone));
        }

        [Fact]
        public void AgeIsFourteenYearsOrMore()
        {
            Assert.True(App_Validation.ValidateAge(DateTime.UtcNow.AddYears(-15)));
            Assert.False(App_Validation.ValidateAge(DateTime.UtcNow.AddYears(-13)));
            Assert.True(App_Validation.validateAge("14"));
            Assert.False(App_Validation.validateAge("13"));
        }

        [Fact]
        public void PasswordsMustMatchExactly()
        {
            Assert.True(App_Validation.validatePassword("abc123", "abc123"));
            Assert.False(App_Validation.validatePassword("abc123", "ABC123"));
        }

        [Fact]
        public void SexIsMaleOrFemale()
        {
            Assert.True(App_Validation.selectSex("ذكر"));
            Assert.True(App_Validation.selectSex("أنثى"));
            Assert.False(App_Validation.selectSex("male"));
        }

        [Fact]
        public void TripIsMoreThanThreeHoursAhead()
        {
            // Four hours ahead passes and two hours fails; exactly three hours is not tried.
            Assert.True(App_Validation.validateTripTime(DateTime.UtcNow.AddHours(4)));
            Assert.False(App_Validation.validateTripTime(DateTime.UtcNow.AddHours(2)));
        }
    }
}
