/*
 * Exit status of a scan transaction. timer2_Tick aborts when exit is "01" or when pid or tid is
 * non-empty, using msg or exitType as the error text.
 */
namespace alnedor.Business.Vo
{
    public class ExitSignStatusVo : HttpBaseModelVo
    {
        public string exitType;//退出类型  02：辅助审核点击退出，03：验签登录取消签名操作
        public string createTime;
        public string pid;
        public string id;
        public string useStatus;
        public string source;
        public string platformCode;
        public string exit;  //退出状态 01已退出
        public string msg;  //退出说明
        public string tid;
    }
}
