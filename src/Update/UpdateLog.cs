/*
 * Declares an empty internal class with no members or behavior.
 */
using System.Windows.Forms;
namespace Update
{
    class UpdateLog
    {
    }
}
