/*
 * Declares VconfManager with only an empty constructor, holding no state or behavior.
 */
using Tizen.TV.System;

namespace Tizen.TV.Service.CNCapsule
{
    class VconfManager
    {
        public VconfManager()
        {

        }
    }
}
