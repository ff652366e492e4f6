/*
 * Holds one process-wide static AutographDto reference, which stays null until some code assigns
 * it.
 */
namespace ExpertFaceLib.Core
{
    public class GlobalVariable
    {
        public static AutographDto AutographDto;
    }
}
