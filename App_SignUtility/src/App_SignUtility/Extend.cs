// Namespaces imported by HttpRequestManager.cs; none of their members is used.
namespace alnedor.CyptExtend { }
namespace App_SignUtility.Extend { }
namespace App_SignUtility.Extend.FaceLib { }
