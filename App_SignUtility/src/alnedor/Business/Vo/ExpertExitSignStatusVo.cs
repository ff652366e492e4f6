/*
 * Expert exit-signing status data with exit type, receive time, project id, exit reason and tid.
 * All are strings, so codes must be compared as text.
 */
namespace alnedor.Business.Vo
{
    public class ExpertExitSignStatusVo: HttpBaseModelVo
    {
        /**
         * 退出类型（1：退出本次签署；2：退出连续签署模式）
         */
        public string exitType;
        /**
         * 接收时间
         */
        public string createTime;
        /**
         * 产权项目编号（单笔签署时不传）
         */
        public string pid;
        /**
         * 退出原因（1：正常退出；2：异常退出）
         */
        public string exitReason;
        /**
         * 二维码唯一标识，在APP端生成
         */
        public string tid;
    }
}
