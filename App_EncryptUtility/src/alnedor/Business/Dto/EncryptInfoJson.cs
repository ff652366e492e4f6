/*
 * Wrapper holding a list of EncryptInfo entries; the list starts out empty.
 */
using System.Collections.Generic;

namespace alnedor.Business.Dto
{
    public class EncryptInfoJson
    {
        public List<EncryptInfo> encryptInfoList = new List<EncryptInfo>();
    }
}
