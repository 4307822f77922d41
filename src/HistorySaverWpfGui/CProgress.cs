/*
 * Adapts a WPF ProgressBar to IProgress: Reset sets a 0..maxValue range and clears the bar, and
 * each Step advances it, so Reset(10) followed by three Step() calls shows 3 of 10.
 */
using System.Windows.Controls;

using CommonTools;

namespace HistorySaverWpfGui
{
    class CProgress : IProgress
    {
        private ProgressBar mProgressBar;

        public CProgress(ProgressBar progressBar)
        {
            mProgressBar = progressBar;
        }

        public void Reset(int maxValue)
        {
            mProgressBar.Minimum = 0;
            mProgressBar.Maximum = maxValue;
            mProgressBar.Value = 0;
        }

        public void Step()
        {
            mProgressBar.Value++;
        }

        public void Step(int value)
        {
            mProgressBar.Value += value;
        }
    }
}
