/*
 * Generic exit-signing status. It holds exit type, time, project and record ids, use status,
 * source, platform code, exit flag, message and tid, all as strings.
 */
namespace alnedor.Business.Vo
{
    public class ExitSignStatusVo : HttpBaseModelVo
    {

        public string exitType;
        public string createTime;
        public string pid;
        /**
         * 业务主键
         */
        public string id;
        public string useStatus;
        public string source;
        public string platformCode;
        public string exit;
        public string msg;
        public string tid;
    }
}
