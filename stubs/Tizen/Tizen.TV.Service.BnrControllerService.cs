// Stand-in for the platform API `Tizen.TV.Service.BnrControllerService`: imported by the code, nothing of it is called.
namespace Tizen.TV.Service.BnrControllerService
{
    public static class BnrController { }
}
