/*
 * Plain settings holder with field defaults. Unset numbers start at zero and flags at false, while
 * firstPage and crossType start at 1 and both sizes at 0.3.
 */
using System;

namespace alnedor.Business
{
    public class SignFunction
    {
        public int signFunctionNo;
        public int lastPage;
        public float offSet;
        public String pdfSignKeyWord = "";
        public bool isPrintDouble;
        public bool isContinueSign;
        public int firstPage = 1;
        public int crossType = 1;
        public float firstSize = 0.3F;
        public float lastSize = 0.3F;
    }
}
