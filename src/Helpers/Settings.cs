/*
 * Keeps user details and app preferences in the key-value store from CrossSettings.Current, so the
 * values persist between app runs. Each property reads its key with a default and writes through
 * AddOrUpdateValue. The password is stored as a salted PBKDF2 hash and checked through
 * PasswordMatches. Server addresses fall back to built-in defaults when nothing has been saved.
 */
using System;
using System.Security.Cryptography;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace LorvoNia.Helpers
{
  /// <summary>
  /// This is the Settings static class that can be used in your Core solution or in any
  /// of your client applications. All settings are laid out the same exact way with getters
  /// and setters. 
  /// </summary>
  public static class Settings
    {
        /// <summary>
        /// Only this field's name is used: Gov is stored under the key "gov", so renaming the field
        /// changes the key and loses saved values.
        /// </summary>
        private static string gov = string.Empty;
        public static string GeneralSettings
        {
            get
            {
                // The key comes from the property name through nameof, so renaming a property
                // orphans whatever was saved under the old name.
                return AppSettings.GetValueOrDefault(nameof(GeneralSettings), string.Empty);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(GeneralSettings), value);
            }
        }

        #region Setting Constants

        private const string UserNameKey = "username_key";
    private static readonly string UserNameDefault = string.Empty;

    private const string UserPasswordKey = "userpassword_key";
    private static readonly string UserPasswordDefault = string.Empty;

    #endregion

    public static string UserName
    {
      get
      {
        return AppSettings.GetValueOrDefault(nameof(UserName), string.Empty);
      }
      set
      {
        AppSettings.AddOrUpdateValue(nameof(UserName), value);
      }
    }
    /// <summary>
    /// Only a salted hash of the password is kept ("salt:hash"), never the password itself;
    /// PasswordMatches checks a typed password against it. An empty value stays empty.
    /// </summary>
    public static string Passw0rd
    {
      // Returns the stored text, which in hashed form is the salt and the hash in Base64 joined by
      // a colon.
      get
      {
        return AppSettings.GetValueOrDefault(nameof(Passw0rd), string.Empty);
      }
      set
      {
        // A fresh 16-byte salt on each write means setting the same password twice stores two
        // different strings. Stored values therefore can't be compared with each other; use
        // PasswordMatches instead.
        var salt = new byte[16];
        using (var random = RandomNumberGenerator.Create())
          random.GetBytes(salt);
        AppSettings.AddOrUpdateValue(nameof(Passw0rd), string.IsNullOrEmpty(value) ? string.Empty : HashPassword(value, salt));
      }
    }
    public static bool PasswordMatches(string password)
    {
      // Base64 never contains ':', so a hashed value splits into exactly two parts. An empty saved
      // value gives one part and matches only an empty password.
      var saved = Passw0rd.Split(':');
      // A login saved before passwords were hashed holds the password itself.
      if (saved.Length != 2)
        return password == Passw0rd;
      // Re-derives the hash with the saved salt. The result starts with that same salt, so
      // comparing the whole "salt:hash" string compares the hashes.
      return HashPassword(password, Convert.FromBase64String(saved[0])) == Passw0rd;
    }
    static string HashPassword(string password, byte[] salt)
    {
      // Uses PBKDF2 through Rfc2898DeriveBytes, which defaults to SHA-1 with this constructor,
      // with 10,000 iterations and 20 output bytes. The 16-byte salt encodes to 24 Base64
      // characters and the hash to 28.
      using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 10000))
        return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(20));
    }
    public static string PhoneNo
    {
      get
      {
        return AppSettings.GetValueOrDefault(nameof(PhoneNo), string.Empty);
      }
      set
      {
        AppSettings.AddOrUpdateValue(nameof(PhoneNo), value);
      }
    }
    public static string UserType
    {
      get
      {
        return AppSettings.GetValueOrDefault(nameof(UserType), string.Empty);
      }
      set
      {
        AppSettings.AddOrUpdateValue(nameof(UserType), value);
      }
    }
    public static int ActiveOrNot
    {
      get
      {
        // Stored under "_ActiveOrNot", the backing field's name, and defaults to that field's
        // value of 1. LanviFen.GetMaxIDCount sends it as the activeOrNot parameter.
        return AppSettings.GetValueOrDefault(nameof(_ActiveOrNot), _ActiveOrNot);
      }
      set
      {
        AppSettings.AddOrUpdateValue(nameof(_ActiveOrNot), value);
      }
    }
    public static string Gov
    {
      get
      {
        return AppSettings.GetValueOrDefault(nameof(gov), string.Empty);
      }
      set
      {
        AppSettings.AddOrUpdateValue(nameof(gov), value);
      }
    }
    public static string PortalUrl
    {
      get
      {
        // Falls back to a built-in address when none has been saved. Every LanviFen request and
        // CheckInternetConnection build on this value.
        return AppSettings.GetValueOrDefault(nameof(PortalUrl), "https://directory-portal.example");
      }
      set
      {
        AppSettings.AddOrUpdateValue(nameof(PortalUrl), value);
      }
    }
    public static string ApiUrl
    {
      get
      {
        return AppSettings.GetValueOrDefault(nameof(ApiUrl), "https://directory-api.example");
      }
      set
      {
        AppSettings.AddOrUpdateValue(nameof(ApiUrl), value);
      }
    }
    private static int _ActiveOrNot = 1;

    /// <summary>
    /// Resolved on every access, so all properties go through the plugin's current store.
    /// </summary>
    private static ISettings AppSettings
    {
      get
      {
        return CrossSettings.Current;
      }
    }
  }
}
