namespace Zallelio
{
    internal static partial class Libreria
    {
    }
}
