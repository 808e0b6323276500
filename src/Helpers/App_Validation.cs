/*
 * Checks user input and returns a bool for each check: phone numbers by length and leading
 * characters, ages, matching passwords, a fixed two-choice field and trip times. None of the
 * checks touches the network or the settings.
 */
using System;
using System.Net.Http;

namespace LorvoNia.Helpers
{
    public static class App_Validation
    {
        /// <summary>
        /// Accepts only 10, 11 or 15 characters and hands each length to its own prefix check; any
        /// other length is false. Only the leading characters are examined, so "0791234567x"
        /// passes. A null string throws at Length.
        /// </summary>
        public static bool validatePhoneNumber(string _phoneNo)
        {
            bool validate = true;
            var ch = _phoneNo.Length;
            if (_phoneNo.Length == 11 || _phoneNo.Length == 10 || _phoneNo.Length == 15)
            {
                switch (ch)
                {
                    case 11:
                        validate = validate11(_phoneNo);
                        break;
                    case 10:
                        validate = validate10(_phoneNo);
                        break;
                    case 15:
                        validate = validate15(_phoneNo);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                validate = false;
            }
            return validate;
        }
        /// <summary>
        /// For the 11-character form, the first three characters must be 079, 078, 075 or 077. For
        /// example, "07812345678" is true and "07612345678" is false.
        /// </summary>
        static bool validate11(string _phoneNo)
        {
            bool validate = true;
            switch (_phoneNo[0].ToString() + _phoneNo[1].ToString() + _phoneNo[2].ToString())
            {
                case "079":
                    validate = true;
                    break;
                case "078":
                    validate = true;
                    break;
                case "075":
                    validate = true;
                    break;
                case "077":
                    validate = true;
                    break;
                default:
                    validate = false;
                    break;
            }
            return validate;
        }
        /// <summary>
        /// For the 10-character form, the same four prefixes without the leading zero are checked
        /// on the first two characters, so "7512345678" is true.
        /// </summary>
        static bool validate10(string _phoneNo)
        {
            bool validate = true;
            switch (_phoneNo[0].ToString() + _phoneNo[1].ToString())
            {
                case "79":
                    validate = true;
                    break;
                case "78":
                    validate = true;
                    break;
                case "75":
                    validate = true;
                    break;
                case "77":
                    validate = true;
                    break;
                default:
                    validate = false;
                    break;
            }
            return validate;
        }
        /// <summary>
        /// For the 15-character form, the first seven characters must match one of four fixed
        /// prefixes. The remaining eight characters are not checked.
        /// </summary>
        static bool validate15(string _phoneNo)
        {
            bool validate = true;
            switch (_phoneNo[0].ToString() + _phoneNo[1].ToString() + _phoneNo[2].ToString() + _phoneNo[3].ToString() + _phoneNo[4].ToString() + _phoneNo[5].ToString() + _phoneNo[6].ToString())
            {
                case "0096479":
                    validate = true;
                    break;
                case "0096478":
                    validate = true;
                    break;
                case "0096475":
                    validate = true;
                    break;
                case "0096477":
                    validate = true;
                    break;

                default:
                    validate = false;
                    break;
            }
            return validate;

        }
        /// <summary>
        /// True when dt is at least 14 × 365 = 5110 days before the current UTC time. Leap days are
        /// ignored, so a birth date passes three or four days before the real 14th birthday.
        /// </summary>
        public static bool ValidateAge(DateTime dt)
        {
            bool validate = true;
            if (((DateTime.UtcNow - dt).TotalDays) / 365 >= 14)
            {
                validate = true;
            }
            else
            {
                validate = false;
            }
            return validate;
        }
        /// <summary>
        /// Plain ordinal equality with no other rule applied. Two nulls count as equal.
        /// </summary>
        public static bool validatePassword(string pass, string pass2)
        {
            bool validate = true;
            if (pass == pass2)
            {
                validate = true;

            }
            else
            {
                validate = false;
            }
            return validate;
        }
        /// <summary>
        /// True only for an exact match with one of two fixed strings. Extra whitespace or another
        /// spelling fails.
        /// </summary>
        public static bool selectSex(string sex)
        {
            bool valid = true;
            if (sex == "ذكر" || sex == "أنثى")
            {
                valid = true;
            }
            else
            {
                valid = false;
            }
            return valid;
        }
        /// <summary>
        /// Parses the text with Convert.ToInt32. A null value becomes 0 and fails, while
        /// non-numeric text throws FormatException to the caller.
        /// </summary>
        public static bool validateAge(string age)
        {
            bool vaild = true;
            if (Convert.ToInt32(age) >= 14)
            {
                vaild = true;
            }
            else
            {
                vaild = false;
            }
            return vaild;
        }
        /// <summary>
        /// True only when dt is more than three hours after the current UTC time. A dt exactly at
        /// that limit fails.
        /// </summary>
        public static bool validateTripTime(DateTime dt)
        {
            bool vaild = true;
            if (dt > DateTime.UtcNow.AddHours(3))
            {
                vaild = true;
            }
            else
            {
                vaild = false;
            }
            return vaild;
        }
    }
}
