/*
 * Holds a program identifier, a timestamp and raw data. ToString joins them into one line such as
 * "umd_program_id: x, timestamp: 5, rawData: y", with null strings shown empty.
 */
namespace Tizen.TV.Service.CommonSearch
{
    public class RecentProgram
    {
        public string umd_program_id { get; set; }

        public long timestamp { get; set; }

        public string rawData { get; set; }

        public override string ToString()
        {
            var str = "";
            str += "umd_program_id: ";
            str += umd_program_id;
            str += ", ";
            str += "timestamp: ";
            str += timestamp.ToString();
            str += ", ";
            str += "rawData: ";
            str += rawData;

            return str;
        }
    }
}
