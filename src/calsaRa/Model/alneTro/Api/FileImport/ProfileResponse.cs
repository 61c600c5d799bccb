/*
 * Response carrying one profile: id, name, type and format strings, plus settings. In the
 * settings, encoding is an integer, while has_header and separator are strings.
 */
namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public class ProfileResponse : DefaultResponse<ProfileResponseResult>
    {
        public ProfileResponse() : base() { }
    }

    public class ProfileResponseResult : DefaultResponseResult<DefaultResponseResultMessage>
    {
        public ProfileData profile { get; set; }

        public ProfileResponseResult() : base() { }
    }

    public class ProfileData
    {
        public int pk_profile_id { get; set; }
        public string profile_name { get; set; }
        public string profile_type { get; set; }
        public string format { get; set; }
        public ProfileSettings settings { get; set; }
    }

    public class ProfileSettings
    {
        /// <summary>
        /// Encodings.GetEncodingByCodepage can turn a positive value into an Encoding.
        /// </summary>
        public int encoding { get; set; }
        public string has_header { get; set; }
        public string separator { get; set; }
    }
}
