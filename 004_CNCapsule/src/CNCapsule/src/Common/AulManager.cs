/*
 * Declares an empty class with only a no-argument constructor and no state.
 */
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    class AulManager
    {
        public AulManager()
        {

        }
    }
}
