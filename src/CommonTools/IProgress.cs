/*
 * A progress sink that Reset gives a maximum and Step then advances.
 */
namespace CommonTools
{
    public interface IProgress
    {
        void Reset(int maxValue);

        void Step();

        void Step(int value);
    }
}
