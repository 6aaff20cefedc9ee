/*
 * Declares an empty class in the M700Test namespace with no members.
 */
namespace M700Test
{
    public class DatetimeManage
    {
    }
}
