/*
 * A plain settings holder for one connection profile: ODBC data source, company and password, API
 * host and port, user credentials, two GST codes and upload options. It has no validation or
 * defaults.
 */
namespace ValsaRo.Library
{
    public class BcConnProfile
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string OdbcDsn { get; set; }
        public string Company { get; set; }
        public string CompanyPassword { get; set; }
        public string ApiHost { get; set; }
        public int ApiPort { get; set; }
        public string BizCraftUser { get; set; }
        public string BizCraftPassword { get; set; }
        public string GstIncCode { get; set; }
        public string GstFreeCode { get; set; }
        public string UploadOutputPath { get; set; }
        public bool UploadAttachDocument { get; set; }
        public bool UploadUsesApi { get; set; }
    }
}
