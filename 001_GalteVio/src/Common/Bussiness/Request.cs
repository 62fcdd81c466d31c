using GalteVio.Models;
using GalteVio.Models.File;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace GalteVio.Common.Bussiness
{
    /// <summary>
    /// Synchronous JSON POST to the backend. Models hold an instance as a public field, so it has no
    /// serialisable state: the base addresses are static, set at start-up from the domain lookup.
    /// Calls block, but never on the caller's context, so they are safe on the UI thread.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Request
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// The one setting: environment variable GALTEVIO_API, the base of the start-up domain call.
        /// </summary>
        public static string ConfigBase => string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("GALTEVIO_API"))
            ? "http://127.0.0.1:5080" : Environment.GetEnvironmentVariable("GALTEVIO_API");

        /// <summary>
        /// Bases by EnumList.ApiURLEnums (API, API_Upload, API_User); until the lookup answers, all are ConfigBase.
        /// </summary>
        public static string ApiBase = ConfigBase, ApiUploadBase = ConfigBase, ApiUserBase = ConfigBase;

        public bool Requests<TRS, TRQ>(ref TRS model, string url, TRQ body) where TRS : MBase
            => Post(ApiUserBase, ref model, url, body);

        public bool RequestHanhTrinh<TRS, TRQ>(ref TRS model, string url, TRQ body) where TRS : MBase
            => Post(ApiBase, ref model, url, body);

        /// <summary>
        /// Multipart upload: the fields of rq as text parts and one "files" part per image. Null on failure.
        /// </summary>
        public FileRequest_RS UploadFileRequest(FileRequest_RQ rq, List<byte[]> files, string url)
        {
            var form = new MultipartFormDataContent();
            foreach (var field in new[] { ("GuidUser", rq?.GuidUser), ("GuidCompany", rq?.GuidCompany), ("FolderProject", rq?.FolderProject) })
                if (field.Item2 != null)
                    form.Add(new StringContent(field.Item2), field.Item1);
            int i = 0;
            foreach (var file in files ?? new List<byte[]>())
            {
                var part = new ByteArrayContent(file ?? new byte[0]);
                part.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                form.Add(part, "files", $"image{++i}.jpg");
            }
            FileRequest_RS model = null;
            return Send(ApiUploadBase, ref model, url, form) ? model : null;
        }

        internal static bool Post<TRS, TRQ>(string baseUrl, ref TRS model, string url, TRQ body) where TRS : MBase
            => Send(baseUrl, ref model, url, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));

        /// <summary>
        /// True when an answer arrived and parsed as TRS, whatever its status code. Otherwise the
        /// model stays (or becomes) non-null with message set and both success flags false.
        /// </summary>
        private static bool Send<TRS>(string baseUrl, ref TRS model, string url, HttpContent content) where TRS : MBase
        {
            string error;
            try
            {
                var response = client.PostAsync(baseUrl.TrimEnd('/') + "/" + (url ?? "").TrimStart('/'), content).ConfigureAwait(false).GetAwaiter().GetResult();
                string text = response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                var parsed = JsonConvert.DeserializeObject<TRS>(text);
                if (parsed != null)
                {
                    model = parsed;
                    return true;
                }
                error = $"Máy chủ không trả dữ liệu (HTTP {(int)response.StatusCode}).";
            }
            catch (Exception ex)
            {
                error = "Không kết nối được máy chủ: " + ex.Message;
            }
            if (model == null)
                model = Activator.CreateInstance<TRS>();
            model.message = error;
            model.isSuccess = model.success = false;
            return false;
        }
    }
}
