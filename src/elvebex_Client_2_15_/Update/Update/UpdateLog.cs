using System.Windows.Forms;
using myAPI;
namespace Update
{
    class UpdateLog
    {
    }
}
