/*
 * Exit-status query; timer2_Tick sends it with only tId set.
 */
namespace alnedor.Business.Dto
{
    public class ExitSignStatusDto : HttpBaseModelDto
    {
        public string PId;
        public string tId;
        public string url => HttpSvcUrl.GetIsExitSignCntn;
    }
}
