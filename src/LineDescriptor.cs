/*
 * Pairs a line index with its OpenNETCF.Tapi.LINEDEVCAPS record so a list can show the line's name
 * and still hand back both values.
 */
namespace mPhoneSchedule
{
    public class LineDescriptor
    {
        OpenNETCF.Tapi.LINEDEVCAPS m_caps;
        int m_id;

        public LineDescriptor(int id, OpenNETCF.Tapi.LINEDEVCAPS caps)
        {
            m_id = id;
            m_caps = caps;
        }

        public override string ToString()
        {
            // Falls back to "Unknown" when no capability record was given, so showing the item
            // never reads LineName from null.
            if (m_caps != null)
                return m_caps.LineName;

            return "Unknown";
        }

        public OpenNETCF.Tapi.LINEDEVCAPS Caps { get { return m_caps; } }
        public int ID { get { return m_id; } }
    }
}
