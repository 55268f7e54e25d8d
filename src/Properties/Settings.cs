namespace Zallelio.Properties
{
    internal sealed partial class Settings
    {
    }
}
