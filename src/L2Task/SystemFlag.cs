/*
 * Holds one public instance field, SYS_INI, set to 1.
 */
namespace L2Task
{
    public class SystemFlag
    {
        public int SYS_INI = 1;
    }
}
