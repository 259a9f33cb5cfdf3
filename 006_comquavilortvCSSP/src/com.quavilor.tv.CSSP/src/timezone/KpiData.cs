/*
 * Holds page timing and the next step for one page; construction sets startPageTime to the current
 * UTC time.
 */
using System;
using CSServiceProvider.CommonUtil;
using Tizen.TV.Logger;

namespace CSServiceProvider
{
    public class KpiData
    {
        public DateTime startPageTime;
        public DateTime endPageTime;

        public NextStepType nextStepType;

        public KpiData()
        {
            Reset();
        }

        private void Reset()
        {
            startPageTime = DateTime.UtcNow;
        }
    }
}
