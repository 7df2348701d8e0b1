using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace BrateVan
{
    /// <summary>
    /// the fields of a report template in the order they were added
    /// </summary>
    public class TReportFields : IEnumerable<TReportField>
    {
        private List<TReportField> m_fields;

        public TReportFields ()
        {
            m_fields = new List<TReportField> ();
        }

        /// <summary>
        /// adds a field on a page at a position and size in 1/10 mm
        /// </summary>
        public TReportField Add ( int iPage, int iX, int iY, int iWidth, int iHeight )
        {
            TReportField reportField = new TReportField ( m_fields.Count, iPage, new Rectangle ( iX, iY, iWidth, iHeight ) );
            m_fields.Add ( reportField );
            return reportField;
        }

        public int Count
        {
            get { return m_fields.Count; }
        }

        public TReportField this[ int iIndex ]
        {
            get { return m_fields[ iIndex ]; }
        }

        public void Clear ()
        {
            m_fields.Clear ();
        }

        /// <summary>
        /// the field after the one with this index (-1: the first); null after the last
        /// </summary>
        public TReportField GetNextReportField ( int iIndex )
        {
            if ( iIndex + 1 < 0 || iIndex + 1 >= m_fields.Count )
                return null;
            return m_fields[ iIndex + 1 ];
        }

        public IEnumerator<TReportField> GetEnumerator ()
        {
            return m_fields.GetEnumerator ();
        }

        IEnumerator IEnumerable.GetEnumerator ()
        {
            return m_fields.GetEnumerator ();
        }
    }
}
