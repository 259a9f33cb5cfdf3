// Stand-in for the platform API namespaces `Tizen.NUI.Binding`, `Tizen.NUI.Components`, `Tizen.NUI.Constants`
// and `Tizen.NUI.Accessibility`: imported by the code, nothing of them is called.
namespace Tizen.NUI.Binding
{
    public class BindableObject { }
}

namespace Tizen.NUI.Components
{
    public class Control : Tizen.NUI.BaseComponents.View { }
}

namespace Tizen.NUI.Constants
{
    public static class ConstantsPlaceholder { }
}

namespace Tizen.NUI.Accessibility
{
    public static class Accessibility { }
}
