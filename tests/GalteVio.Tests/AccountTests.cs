using Xunit;

namespace GalteVio.Tests
{
    /// <summary>Accounts, roles and the extended-functions menu, run from the home screen.</summary>
    [Collection("phone")]
    public class AccountTests
    {
        const string Applicator = "0A6C1E52-4A0B-4E43-9B53-0C1D7E0A0002", Admin = "0A6C1E52-4A0B-4E43-9B53-0C1D7E0A0001";
        readonly PhoneFixture f;
        public AccountTests(PhoneFixture f) => this.f = f;

        string SignIn(string user, string password) =>
            f.Do("tap BvMore", $"type txtUsername {user}", $"type txtPassword {password}", "tap btnSignIn");

        /// <summary>A TruePoint registered, granted to the applicator and activated under a name.</summary>
        void TruePoint(string rfid, string name)
        {
            f.Post("api/TrueData/UpdateRFID", $"{{\"rfiDs\":[\"{rfid}\"]}}");
            f.Post("api/TrueData/UpdateTruePointTheoNhaUngDung", $"{{\"GuidNhaUngDung\":\"{Applicator}\",\"RfiDs\":[\"{rfid}\"],\"GuidUser\":\"{Admin}\"}}");
            f.Post("api/TrueData/ActiveTruePoint", $"{{\"GuidUser\":\"{Applicator}\",\"Rfid\":\"{rfid}\",\"TenDinhDanh\":\"{name}\",\"Lat\":10.7,\"Lng\":106.7}}");
        }

        [Fact]
        public void LanguageChangeChangesTheTexts()
        {
            f.Launch();
            var screen = f.Do("tap btnLanguage", "answer Vietnamese");
            Assert.Contains("button#BvMore [Đăng nhập]", screen);
            Assert.Contains("label#lblProduct Sản phẩm", screen);
            screen = f.Do("tap btnLanguage", "answer English");
            Assert.Contains("button#BvMore [Sign in]", screen);
        }

        [Fact]
        public void SignInWarnsRefusesThenSignsIn()
        {
            f.Launch();
            Assert.Contains("Please enter your username.", f.Do("tap BvMore", "tap btnSignIn"));
            Assert.Contains("alert: Notification | Wrong username or password.", f.Do("answer Close", "type txtUsername admin", "type txtPassword wrong", "tap btnSignIn"));
            var screen = f.Do("answer Close", "type txtPassword admin123", "tap btnSignIn");
            Assert.Contains("== MainPage", screen);
            Assert.Contains("button#BvMore [Extended functions]", screen);
        }

        [Fact]
        public void SignOutFlipsTheButtonBack()
        {
            f.Launch();
            SignIn("admin", "admin123");
            var screen = f.Do("tap btnSignOut");
            Assert.Contains("alert: Notification | You have signed out.", screen);
            Assert.Contains("button#BvMore [Sign in]", screen);
            Assert.DoesNotContain("btnSignOut", screen);
        }

        [Fact]
        public void CollaboratorSignsUpUnderTheGeneratedNameAndSignsIn()
        {
            f.Launch();
            var screen = f.Do("tap BvMore", "tap btnSignUp", "tap btnCollaborator", "type txtLastName Trần", "type txtFirstName Thị Mai",
                "type txtPhone 0912345678", "type txtPass Abcdefg1", "type txtConfirmPass Abcdefg1");
            Assert.Contains(": TranThiMai", screen);
            Assert.Contains("Registered successfully.", f.Do("tap btnSignUp"));
            Assert.Contains("== LoginPage", f.Do("answer Close"));
            Assert.Contains("button#BvMore [Extended functions]", f.Do("type txtUsername TranThiMai", "type txtPassword Abcdefg1", "tap btnSignIn"));
        }

        [Fact]
        public void ProvinceDistrictAndWardAreChosenInTurn()
        {
            f.Launch();
            // district and ward wait for the province
            f.Do("tap BvMore", "tap btnSignUp", "tap btnCollaborator");
            Assert.DoesNotContain("crash:", f.Do("tap btnDistrict"));
            Assert.DoesNotContain("crash:", f.Do("tap btnWard"));
            Assert.Contains("* TP. Hồ Chí Minh", f.Do("tap btnCity"));
            var screen = f.Do("tap Đắk Lắk", "tap btnDistrict");
            Assert.Contains("* TP. Buôn Ma Thuột", screen);
            Assert.DoesNotContain("Quận 1", screen);
            screen = f.Do("tap Buôn Ma Thuột", "tap btnWard", "tap Tân Lợi");
            Assert.Contains("button#btnCity [Đắk Lắk]", screen);
            Assert.Contains("button#btnDistrict [TP. Buôn Ma Thuột]", screen);
            Assert.Contains("button#btnWard [Phường Tân Lợi]", screen);
        }

        /// <summary>The sign-up checks stop at the first failure, in the form's order.</summary>
        [Fact]
        public void SignUpChecksInOrder()
        {
            f.Launch();
            f.Do("tap BvMore", "tap btnSignUp", "tap btnCollaborator");
            (string input, string message)[] steps =
            {
                (null, "Please enter a last name."),
                ("type txtLastName thu", "Please enter a first name."),
                ("type txtFirstName cap", "Please enter a username."), // "thucap" is taken
                ("type txtFirstName Mai", "The ID number has an invalid length."),
                ("type txtCMND 12345678x", "The ID number may contain digits only."),
                ("type txtCMND 123456789", "The email is not valid."),
                ("type txtEmail mai@example.com", "Please enter a phone number."),
                ("type txtPhone 12345", "The phone number is not valid."),
                ("type txtPhone 0912.345.678", "Please enter a password."),
                ("type txtPass abcdefg1", "The password is too weak."),
                ("type txtPass Abcdefg1", "The passwords do not match."),
            };
            f.Do("type txtCMND 1234", "type txtEmail abc");
            foreach (var (input, message) in steps)
            {
                var typed = input == null ? "" : f.Do(input);
                if (input == "type txtFirstName cap") { Assert.Contains("This username already exists.", typed); f.Do("answer Close"); }
                Assert.Contains(message, f.Do("tap btnSignUp"));
                f.Do("answer Close");
            }
        }

        [Fact]
        public void ExtendedFunctionsNeedAnAcceptedTruePointForASecondaryUser()
        {
            f.Launch();
            TruePoint("04AABBCC", "Kho Quận 1");
            SignIn("thucap", "123456");
            var screen = f.Do("tap BvMore", "nfc 04999999");
            Assert.Contains("alert: Notification | Tem không phải TruePoint", screen);
            Assert.Contains("== modal HFRFIDResultPage", screen);
            screen = f.Do("answer Close", "nfc 04AABBCC");
            Assert.Contains("== ManagerAccountPage", screen);
            Assert.Contains("TruePoint location: Kho Quận 1", screen);
            Assert.Contains("button [Import to warehouse]", screen);
            Assert.Contains("button [Change password]", screen);
            Assert.DoesNotContain("Create secondary user", screen);
        }

        [Fact]
        public void ChangingTheTruePointShowsTheNewOne()
        {
            f.Launch();
            TruePoint("04AABBCC", "Kho Quận 1");
            TruePoint("04DDEEFF", "Kho Thủ Đức");
            SignIn("thucap", "123456");
            var screen = f.Do("tap BvMore", "nfc 04AABBCC", "tap btnChangeTruePoint", "nfc 04DDEEFF");
            Assert.Contains("== ManagerAccountPage", screen);
            Assert.Contains("TruePoint location: Kho Thủ Đức", screen);
        }

        [Fact]
        public void PasswordChangeTakesTheNewPassword()
        {
            f.Launch();
            SignIn("nhaungdung", "123456");
            var screen = f.Do("tap BvMore", "tap Change password", "type txtCurrentPassword 123456", "type txtNewPassword Abcdefg1",
                "type txtConfirmPassword Abcdefg1", "tap btnConfirm");
            Assert.Contains("Your password was changed.", screen);
            f.Do("answer Close", "back", "tap btnSignOut", "answer Close");
            Assert.Contains("button#BvMore [Extended functions]", SignIn("nhaungdung", "Abcdefg1"));
        }

        /// <summary>The password change checks, then the server's refusal of a wrong current password.</summary>
        [Fact]
        public void PasswordChangeChecks()
        {
            f.Launch();
            SignIn("nhaungdung", "123456");
            f.Do("tap BvMore", "tap Change password");
            (string input, string message)[] steps =
            {
                (null, "Please enter your current password."),
                ("type txtCurrentPassword 654321", "Please enter a new password."),
                ("type txtNewPassword abc", "The password is too weak."),
                ("type txtNewPassword Abcdefg1", "The passwords do not match."),
                ("type txtConfirmPassword Abcdefg1", "Mật khẩu hiện tại không đúng"),
            };
            foreach (var (input, message) in steps)
            {
                if (input != null) f.Do(input);
                Assert.Contains(message, f.Do("tap btnConfirm"));
                f.Do("answer Close");
            }
        }

        [Fact]
        public void SecondaryUserIsCreated()
        {
            f.Launch();
            SignIn("nhaungdung", "123456");
            var screen = f.Do("tap BvMore", "tap Create secondary user", "type txtNameLogin thucap");
            Assert.Contains("toast: Username taken; it was changed to ", screen);
            Assert.DoesNotContain("entry#txtNameLogin \"thucap\"", screen);
            screen = f.Do("type txtLastName Lê Văn", "type txtFirstName Tú", "type txtNumberPhone 0912345678", "type txtEmail tu@example.com",
                "type txtPassWord 123456", "type txtConfirmPassWord 12345");
            Assert.Contains("label#lblPasswordNotMatch", screen);
            screen = f.Do("type txtConfirmPassWord 123456", "tap btnConfirm");
            Assert.Contains("The account was added successfully.", screen);
            Assert.Contains("== ManagerAccountPage", screen);
        }

        [Fact]
        public void SecondaryUsersAreListedAndSearched()
        {
            f.Launch();
            f.Post("api/User/CreateUserThuCap", $"{{\"guidUser\":\"{Applicator}\",\"UserName\":\"tu\",\"Password\":\"123456\",\"HoDem\":\"Lê Văn\",\"Ten\":\"Tú\",\"SoDienThoai\":\"0912345678\"}}");
            SignIn("nhaungdung", "123456");
            var screen = f.Do("tap BvMore", "tap Secondary user management");
            Assert.Contains("button [Nguyễn Văn An]", screen);
            Assert.Contains("button [Lê Văn Tú]", screen);
            screen = f.Do("type txtSearch nguyễn");
            Assert.Contains("Nguyễn Văn An", screen);
            Assert.DoesNotContain("Lê Văn Tú", screen);
            screen = f.Do("type txtSearch 0912");
            Assert.Contains("Lê Văn Tú", screen);
            Assert.DoesNotContain("Nguyễn Văn An", screen);
        }

        [Fact]
        public void SecondaryUserRolesAreUpdated()
        {
            f.Launch();
            SignIn("nhaungdung", "123456");
            var screen = f.Do("tap BvMore", "tap Secondary user management", "tap Nguyễn Văn An", "tap btnSetRole");
            Assert.Contains("* Packing | [x]", screen);
            Assert.Contains("Roles updated successfully.", f.Do("tap Packing", "tap Update"));
            screen = f.Do("answer Close", "back", "tap btnSetRole");
            Assert.Contains("* Packing | [ ]", screen);
            Assert.Contains("* Import to warehouse | [x]", screen);
        }

        [Fact]
        public void SecondaryUserIsDeleted()
        {
            f.Launch();
            SignIn("nhaungdung", "123456");
            var screen = f.Do("tap BvMore", "tap Secondary user management", "tap Nguyễn Văn An", "tap btnDelete", "tap buttonConfirm");
            Assert.Contains("Saved successfully.", screen);
            screen = f.Do("tap buttonClose");
            Assert.Contains("== LLUserManagerPage", screen);
            Assert.DoesNotContain("Nguyễn Văn An", screen);
        }
    }
}
