using System.Windows;
using WpfControls;
using HistorySaver;
using Vk;
using CommonTools.IO;
using CommonTools;
using HistorySaverWpfGui;
using HistorySaverWpfGui.IO;

namespace HistorySaverWinFormsGui
{
    public partial class App : Application
    {
    }
}
