/*
 * LoginCloud returns true without touching its arguments; SynProfile has an empty body.
 */
namespace M700Test
{
    public class CloudManage
    {
        public bool LoginCloud(string mAcc, string mColud, ref string mMessage)
        { 
            return true;
        }

        public static void SynProfile()
        {

        }
    }
}
