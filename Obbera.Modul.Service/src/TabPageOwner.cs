/*
 * Configuration page of nine text lines for the owner's details, each read from and written to the
 * Config property of the same name. Phone, mobile and fax use the phone-number filter, and the
 * e-mail line uses the e-mail filter. The other lines take any text. No line is mandatory, and
 * none asks for a restart when changed.
 */
using System.Resources;
using DalmeRex;
using Obbera.Base;
using Obbera.UI.Controls;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Configuration page: the owner's (the user's company's) address, printed on reports.
  /// </summary>
  internal class TabPageOwner : TabPageConfigureMask
  {
    public TabPageOwner(ResourceManager rm, Database database) : base(rm, database, "Tab.Owner.Text")
    {
    }

    protected override void AddLines()
    {
      Config c = m_config;
      AddText("Label.OwnerCompany.Text", "OwnerCompany", () => c.OwnerCompany, v => c.OwnerCompany = v);
      AddText("Label.OwnerStreet.Text", "OwnerStreet", () => c.OwnerStreet, v => c.OwnerStreet = v);
      AddText("Label.OwnerCity.Text", "OwnerCity", () => c.OwnerCity, v => c.OwnerCity = v);
      AddText("Label.OwnerCountry.Text", "OwnerCountry", () => c.OwnerCountry, v => c.OwnerCountry = v);
      AddText("Label.OwnerPhone.Text", "OwnerPhone", () => c.OwnerPhone, v => c.OwnerPhone = v, TEntryMaskFilter.FilterPhoneNumber);
      AddText("Label.OwnerMobile.Text", "OwnerMobile", () => c.OwnerMobile, v => c.OwnerMobile = v, TEntryMaskFilter.FilterPhoneNumber);
      AddText("Label.OwnerFax.Text", "OwnerFax", () => c.OwnerFax, v => c.OwnerFax = v, TEntryMaskFilter.FilterPhoneNumber);
      AddText("Label.OwnerEmail.Text", "OwnerEmail", () => c.OwnerEmail, v => c.OwnerEmail = v, TEntryMaskFilter.FilterEMail);
      AddText("Label.OwnerHomepage.Text", "OwnerHomepage", () => c.OwnerHomepage, v => c.OwnerHomepage = v);
    }
  }
}
