/*
 * Groups the app's enumerations as nested types of one class, and maps enum members to text
 * through their DescriptionAttribute. GetEnumDescription resolves a value to its declared member
 * name, finds that name's field by reflection and returns the attribute's string, so the
 * description strings here are what callers receive. Members without a DescriptionAttribute and
 * numbers that match no member both yield null. An attribute placed on an enum type itself is
 * never read and also yields null. Where two members share a value or a description, a lookup
 * cannot tell them apart.
 */
using System;
using System.ComponentModel;

namespace GalteVio.Enums
{
    /// <summary>
    /// The class is not static and holds only one static method, so it works as a container. Its
    /// enums are reached as nested types such as EnumList.OSEnums.
    /// </summary>
    public class EnumList
    {
        /// <summary>
        /// Works for any enum because the value arrives boxed as System.Enum. A null argument fails
        /// at GetType with a NullReferenceException rather than returning null.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            Type type = value.GetType();
            // Enum.GetName returns null when the number matches no declared member, for example
            // (OSEnums)5 or a combination of values, so such input falls through to the final
            // return null.
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                // Enum members are public static fields of their enum type, so the member name
                // found above locates the field that carries the attribute.
                System.Reflection.FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    // Only the attribute on the member field is read. LanguageEnums.en gives the
                    // name "en", then the field en, then "English". OSEnums.Android has no member
                    // attribute and returns null, even though OSEnums itself has one.
                    DescriptionAttribute attr =
                           Attribute.GetCustomAttribute(field,
                             typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attr != null)
                    {
                        return attr.Description;
                    }
                }
            }
            // One fall-through covers an undefined value, a missing field and a missing attribute,
            // so callers must handle null.
            return null;
        }

        #region Application Type
        /// <summary>
        /// Danh sách Platform
        /// </summary>
        [DescriptionAttribute("Danh sách Platform")]
        public enum OSEnums
        {
            /// <summary>
            /// No member has a description, so GetEnumDescription returns null for both.
            /// default(OSEnums) is 0, which is not a member.
            /// </summary>
            Android = 1,
            IOS = 2,
        }
        #endregion
        #region Language
        /// <summary>
        /// Danh sách ngôn ngữ Server
        /// </summary>
        [DescriptionAttribute("Danh sách ngôn ngữ Server")]
        public enum LanguageEnums
        {
            /// <summary>
            /// Descriptions hold display names while the member names are short codes. vn is 0 and
            /// therefore the default value of the type.
            /// </summary>
            [DescriptionAttribute("Vietnamese")]
            vn = 0,

            [DescriptionAttribute("English")]
            en = 1,

            [DescriptionAttribute("Chinese")]
            cn = 2
        }
        #endregion
        #region Url API
        /// <summary>
        /// Danh sách domain API
        /// </summary>
        [DescriptionAttribute("Danh sách domain API")]
        public enum ApiURLEnums
        {
            /// <summary>
            /// These members have no descriptions, so GetEnumDescription returns null for them and
            /// only their names and numbers carry meaning.
            /// </summary>
            API = 1,
            API_Upload = 2,
            API_User = 3,
        }
        #endregion
        #region SharedPreferences
        /// <summary>
        /// Danh Sách SharedPreferences
        /// </summary>
        [DescriptionAttribute("Danh Sách SharedPreferences")]
        public enum SharedPreferencesList
        {
            /// <summary>
            /// Descriptions match the member names except for memInfo, whose description "MemInfo"
            /// starts with an uppercase M, so text read through GetEnumDescription differs from
            /// ToString().
            /// </summary>
            [DescriptionAttribute("SignInChanged")]
            SignInChanged = 1,
            [DescriptionAttribute("MemInfo")]
            memInfo = 2,

            /// <summary>
            /// T shares the value 1 with SignInChanged, so Enum.GetName for 1 may return either
            /// name, so T carries the same description and GetEnumDescription yields "SignInChanged"; give any
            /// new member a distinct value.
            /// </summary>
            [DescriptionAttribute("SignInChanged")]
            T = 1,

        }
        #endregion

        #region VersionInfor

        /// <summary>
        /// Only the type carries a DescriptionAttribute, which GetEnumDescription never reads, so
        /// every member yields null and the text in the member comments is not available at run
        /// time.
        /// </summary>
        [DescriptionAttribute("Trạng thái cập nhật version")]
        public enum UpdateStatusEnums
            {
                /// <summary>
                /// Application đã sử dụng phiên bản mới nhất
                /// </summary>
                None  = 1,
                /// <summary>
                /// Application chưa cập nhật version mới. nhưng có thể skip
                /// </summary>
                Optional = 2,
                /// <summary>
                /// Application đã có bản cập nhật, yêu cầu người dùng phải cập nhật
                /// </summary>
                Required = 3
            }
        #endregion
        #region NFC Code
        /// <summary>
        /// Each member's description is the string GetEnumDescription returns. The values are
        /// explicit and out of order, with NhapSanPham at 18 placed between 5 and 6, so a new
        /// member needs an unused number, currently 19 or higher.
        /// </summary>
        [DescriptionAttribute("Danh Sách Key NFC")]
        public enum KeyValue
        {
            [DescriptionAttribute("ListProductKey")]
            ProductKey = 1,

            [DescriptionAttribute("UserFunctions")]
            UserFunctionKey = 2,

            [DescriptionAttribute("NFCMessageReceived")]
            TruyVetSanPham = 3,

            [DescriptionAttribute("ResultHFRFID")]
            TraKetQua = 4,

            [DescriptionAttribute("ResultRFIDList")]
            TraDanhSachKetQua = 5,

            [DescriptionAttribute("NFCMessageReceived_Product")]
            NhapSanPham = 18,

            [DescriptionAttribute("NFCMessageReceived_SUTruePointSettingPage")]
            SuperUserTruePointSetting = 6,

            [DescriptionAttribute("NFCMessageReceived_CollaboratorTruePointSettingPage")]
            CollaboratorTruePointSetting = 7,

            [DescriptionAttribute("NFCMessageReceived_WriteRFIDIntoDatabasePage")]
            WriteRFIDIntoDatabase = 8,

            [DescriptionAttribute("NFCMessageReceived_WriteInitialTrackingData")]
            WriteInitialTrackingData = 9,

            [DescriptionAttribute("NFCMessageReceived_ProducingWareHouse")]
            ProducingWarehouse = 10,

            [DescriptionAttribute("NFCMessageReceived_OutputWareHouse")]
            OutputWarehouse = 11,

            [DescriptionAttribute("NFCMessageReceived_InputWareHouse")]
            InputWarehouse = 12,

            [DescriptionAttribute("NFCMessageReceived_PackingProduct")]
            PackingProduct = 13,

            [DescriptionAttribute("NFCMessageReceived_BoxPacking")]
            BoxPacking = 14,

            /// <summary>
            /// BoxPacking_RootTag has the same description as BoxPacking, so code comparing
            /// description strings cannot distinguish 14 from 15, although their numeric values
            /// differ.
            /// </summary>
            [DescriptionAttribute("NFCMessageReceived_BoxPacking")]
            BoxPacking_RootTag = 15,

            [DescriptionAttribute("NFCMessageReceived_ActivatedInsurance")]
            ActivatedInsurance = 16,

            [DescriptionAttribute("NFCMessageReceived_ACTCardProviding")]
            ACTCardProviding = 17,
        }
        /// <summary>
        /// Member descriptions hold relative API route paths, which GetEnumDescription returns
        /// unchanged; the type-level attribute above is not read.
        /// </summary>
        [DescriptionAttribute("Danh Sách API")]

        public enum API_URL
        {
            [DescriptionAttribute("/api/User/Login")]
            api_user_login = 1,
            [DescriptionAttribute("api/product-stick/get-detail-schedule")]
            api_get_detail_schedule = 2,
            [DescriptionAttribute("api/product-stick/product-pass-gate")]
            api_product_pass_gate = 3,
            [DescriptionAttribute("api/gate/get-gate-by-condition")]
            api_get_gate_by_condition = 4,
            [DescriptionAttribute("api/products/get-products-by-supplier")]
            api_get_products_by_supplier = 5,
            [DescriptionAttribute("api/stick/clear-data-selnebex-tag")]
            api_clear_data_selnebex_tag = 6,
            /// <summary>
            /// T shares the value 2 with api_get_detail_schedule, so it carries the same route and
            /// GetEnumDescription for 2 returns that route.
            /// </summary>
            [DescriptionAttribute("api/product-stick/get-detail-schedule")]
            T = 2,
        }
        #endregion

        /// <summary>
        /// The descriptions are identifier strings, and GetEnumDescription returns them unchanged.
        /// Admin is 0, so it is also the default value of the type.
        /// </summary>
        public enum UserGroupEnums
        {
            [DescriptionAttribute("")]
            Admin = 0,
            [DescriptionAttribute("54080038-7C02-4452-A231-091D6D599815")]
            NhaUngDung = 1,
            [DescriptionAttribute("B7673F09-CA66-4C43-A099-748484A919AA")]
            TaiKhoanThuCap = 2,
            [DescriptionAttribute("A5B04842-C225-44CE-972F-354E9AE211AC")]
            CongTacVien = 3,
            [DescriptionAttribute("3E07C115-3ABC-4D9B-BB83-D6D404CEA7DA")]
            ACT = 4
        }

        #region Danhmuc     
        /// <summary>
        /// Values start at 1 and carry no descriptions. An uninitialised field of this type holds
        /// 0, which is no named member.
        /// </summary>
        public enum NhomNguoiDungEnums
        {
            /// <summary>
            /// Vùng nguyên liệu
            /// </summary>
            NguyenLieu = 1,
            /// <summary>
            /// Vùng chế biến 
            /// </summary>
            CheBien = 2,
            /// <summary>
            /// Đại lý
            /// </summary>
            DaiLy = 3,
            /// <summary>
            /// Khách hàng
            /// </summary>
            KhachHang = 4,
            /// <summary>
            /// SelneBex
            /// </summary>
            SelneBex = 5
        }

        /// <summary>
        /// Values are explicit and sparse: 9 to 34, then 9999, 34001 and 34002. Casting any other
        /// int produces an unnamed value, for which GetEnumDescription returns null.
        /// </summary>
        public enum ChucNangXacNhanEnums
        {
            [DescriptionAttribute("PasswordChangeFeature")]
            DoiMatKhau = 9999,
            [DescriptionAttribute("UnitPackageFeature")]
            DongGoiUnit = 9,
            [DescriptionAttribute("BoxPackageFeature")]
            DongHop = 10,
            [DescriptionAttribute("CartonPackageFeature")]
            DongThung = 11,
            [DescriptionAttribute("InsertRFIDIntoSystemFeature")]
            CapNhatTruePointVaoHeThong = 17,
            [DescriptionAttribute("CreateNewSecondaryUserFeature")]
            TaoUserThuCap = 18,
            [DescriptionAttribute("ActivateTruePointFeature")]
            KichHoatTruePoint = 19,
            [DescriptionAttribute("SecondaryUserManagementFeature")]
            QuanLyUserThuCap = 20,
            [DescriptionAttribute("ApplicatorListFeature")]
            DanhSachNhaUngDung = 21,
            [DescriptionAttribute("GrantTruePointForApplicatorFeature")]
            CapNhatTruePointChoNhaUngDung = 22,
            [DescriptionAttribute("ImportWarehouseFeature")]
            NhapKho = 23,
            [DescriptionAttribute("ExportWarehouseFeature")]
            XuatKho = 24,
            [DescriptionAttribute("PackageFeature")]
            DongGoi = 25,
            [DescriptionAttribute("ActivateInsuranceFeature")]
            KichHoatBaoHiem = 26,
            [DescriptionAttribute("InputInitialDataFeature")]
            GhiDuLieuBanDau = 27,
            [DescriptionAttribute("ImportWarehouseToProcessingFeature")]
            NhapKhoCheBien = 28,
            [DescriptionAttribute("CompletePackingConfirmationFeature")]
            XacNhanHoanThanhDongGoi = 29,
            [DescriptionAttribute("CollaboratorsManagementFeature")]
            QuanLyDanhSachCongTacVien = 30,
            [DescriptionAttribute("GrantTruePointForCollaboratorFeature")]
            CapTruePointCongTacVien = 31,
            [DescriptionAttribute("ComboPackingFeature")]
            DongGoiCombo = 32,
            [DescriptionAttribute("StoreQuantityReportFeature")]
            XemThongTinKho = 33,

            [DescriptionAttribute("ACTCardManagementFeature")]
            QuanLyTheACT = 34,

            [DescriptionAttribute("ACTCardProvidingFeature")]
            CapTheACT = 34001,
            
            [DescriptionAttribute("ACTCardListFeature")]
            DanhSachTheACT = 34002


        }

        /// <summary>
        /// Seven consecutive values from 1 to 7 with no descriptions, so GetEnumDescription returns
        /// null for all of them.
        /// </summary>
        public enum DinhDanhTruePointEnums
        {
            VungNguyenLieu = 1,
            KhoNguyenLieu = 2,
            KhoCheBien = 3,
            KhoThanhPham = 4,
            Logistic = 5,
            DaiLy = 6,
            BanLe = 7
        }

        public enum TrangThaiHanhTrinhSanPhamEnums
        {
            /// <summary>
            /// Because DangLuuThong is 0, it is the default of the type. A freshly initialised
            /// value reads as DangLuuThong, and KhongCoHanhTrinh needs an explicit -1.
            /// </summary>
            KhongCoHanhTrinh = -1,
            DangLuuThong = 0,
            XuatBanXemLanDau = 1,
            XuatBanXem = 2,
        }
        #endregion

        public enum TransitionType
        {
            None = -1,
            Default = 0,
            /// <summary>
            /// Members after Default take implicit values counting up from 1: Fade is 1, Flip is 2,
            /// and so on to SlideRight at 19. Inserting a member here renumbers every later one.
            /// </summary>
            Fade,
            Flip,
            Scale,
            SlideFromLeft,
            SlideFromRight,
            SlideFromTop,
            SlideFromBottom,
            Slide,
            RightToLeft,
            BottomToTop,
            Horizontal,
            Vertical,
            FlipHorizontal,
            FlipVertical,
            CrossFade,
            Push,
            SlideUp,
            SlideDown,
            SlideRight
        }

        public enum TypeThongTinNhaUngDungBoSungEnums
        {
            /// <summary>
            /// There are no explicit values, so Text is 0 and the default, Image is 1, Video is 2
            /// and Link is 3. Reordering the members changes their numbers.
            /// </summary>
            Text,
            Image,
            Video,
            Link
        }

        /// <summary>
        /// Only the type-level attribute exists. The members have explicit values from 1 to 8 and
        /// no descriptions, so GetEnumDescription returns null for each.
        /// </summary>
        [DescriptionAttribute("Loại hệ thống")]
        public enum SystemType
        {
            TD = 1,
            TW = 2,
            TBN = 3,
            TSh = 4,
            TS = 5,
            TL = 6,
            TPh = 7,
            TID = 8,
        }
        public enum ChucNangTruyXuatEnumsDemo
        {
            /// <summary>
            /// Values run from 1 to 4 with no descriptions. The doc comments on LuuThong and
            /// MacDinh cannot be read through GetEnumDescription, which returns null here.
            /// </summary>
            NguyenLieu = 1,
            CheBien = 2,
            /// <summary>
            /// 3: Lưu thông
            /// </summary>
            LuuThong = 3,
            /// <summary>
            /// 4: Mặc định
            /// </summary>
            MacDinh = 4


        }
    }
}
