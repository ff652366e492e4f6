/*
 * Per-file record holding a file name, page text and a signed flag as auto-properties.
 */
namespace alnedor.Business.Dto
{
    public class SignFileInfoDto
    {
        public string filename { get; set; }
        public string page { get; set; }
        public bool issign { get; set; }
    }
}
