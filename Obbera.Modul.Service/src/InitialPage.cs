/*
 * Home module that shows the favorites stored in the configuration as a clickable list and opens
 * the module chosen. The host hands over program type, user rights and the module list through
 * ShowModul and AllAvailableModuls. Activate then builds the group box and favorites control
 * inside the given panel, regenerates the stored favorites via InitStartPage.SetDefault when
 * needed, and matches each stored slot to a module's bitmap. After that, Activate may register a
 * noname customer, jump straight to another module, or start a one-shot timer that asks on first
 * use whether to open the configuration. Deactivate removes the controls and the resize handler.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Resources;
using Obbera.Base;
using DalmeRex;
using ElnoRex;
using Obbera.UI;
using Obbera.UI.Favorites;
using Infragistics.Win.Misc;
using Infragistics.Win;

namespace Obbera.Modul.Service
{
  /// <summary>
  /// Zusammenfassung für InitialPage.
  /// </summary>
  public class InitialPage : Interface
  {
    /// <summary>
    /// Program type and rights are set by ShowModul and read by Activate.
    /// </summary>
    ProgramType m_programType;
    UserRights m_userRights;
    System.Windows.Forms.Panel  m_modulPanel;
    ResourceManager             m_rm;
    TFavorites                  m_favorites;
    /// <summary>
    /// Set by AllAvailableModuls. Activate searches it for favorite bitmaps, so it must be assigned
    /// before Activate runs.
    /// </summary>
    System.Collections.ArrayList m_arrayModuls;
    /// <summary>
    /// Created only when the machine-level usage count is still 0, to ask the first-start question
    /// later.
    /// </summary>
    System.Windows.Forms.Timer  m_timer;
    UltraGroupBox               m_groupControl;
    System.Windows.Forms.Panel  m_panelGroup;

    public InitialPage()
    {
      // Localized texts and the home bitmap come from the ModulService resources of this assembly.
      m_rm = new ResourceManager("Obbera.Modul.Service.ModulService", GetType().Assembly);
    }

    #region Behandlung globaler Events (die für alle Module gleich sind)
    public override bool ShowModul(Obbera.Base.ProgramType programType, UserRights userRights, DalmeRex.Config config)
    {
      m_userRights = userRights;

      m_programType = programType;

      return true;
    }
    
    public override string GetCategory()
    {
      return Localize.GetText( m_rm, "CategoryHome" );
    }

    public override string GetName()
    {
      return Localize.GetText( m_rm, "NameHome" );
    }

    public override int GetIndex()
    {
      return (int)ModulIndex.InitialPage;
    }

    public override Bitmap GetBitmap()
    {
      return (Bitmap) m_rm.GetObject("HomeBitmap");
    }

    public override void AllAvailableModuls( System.Collections.ArrayList arrayModuls )
    {
      m_arrayModuls = arrayModuls;
    }

    public override int  Activate(System.Windows.Forms.Panel panel, Database database)
    {
      panel.SuspendLayout();

      m_modulPanel = panel;

      OnModulHeader( Localize.GetText( m_rm, "HomePage" ) );
      
      // Erstellen der Gruppenbox
      m_groupControl = new UltraGroupBox();

      m_groupControl.Text = Localize.GetText( m_rm, "Column.Favorites.Text" );
      m_groupControl.Left = 5;
      m_groupControl.Top = 10;
      // These margins are 5 px on the left and 10 px at the top and bottom; ResizeHandler applies
      // the same numbers on every resize.
      m_groupControl.Width = m_modulPanel.Width - 16;
      m_groupControl.Height = m_modulPanel.Height - m_groupControl.Top - 10;
      m_groupControl.ViewStyle = GroupBoxViewStyle.Office2003;

      m_modulPanel.Controls.Add(m_groupControl);

      m_panelGroup = new System.Windows.Forms.Panel();
      m_panelGroup.BackColor = System.Drawing.Color.Transparent;
      m_panelGroup.Dock = System.Windows.Forms.DockStyle.Fill;
      m_panelGroup.AutoScroll = true;

      m_groupControl.Controls.Add(m_panelGroup);

      // Erstellen der Favoriten
      m_favorites = new TFavorites();

      m_favorites.Left = 100;
      m_favorites.Top = 30;

      Config config = new Config(database);

      // Initialer Aufstart
      if( ( "0" == config.getValue( "Favorites", "0") )
        || ( config.getValue( "FavoritesLanguage", "0") != Localize.Language.LCID.ToString() ) 
        || ( ProgramType.EasyHeat == m_programType )
        || ( ProgramType.Logger == m_programType ) )
      {
        // Runs when the Favorites flag is 0 or missing, or when the stored language differs from
        // the current one. It also runs on every activation for EasyHeat and Logger, so their
        // default slots are rewritten each time.
        InitStartPage.SetDefault(m_programType, database, m_rm);
      }
      // Storing the language after the check means the next activation in the same language does
      // not meet the language condition.
      config.setValue( "FavoritesLanguage", Localize.Language.LCID.ToString() );

      int index = 0;
      int modulIndex;
      // Reads slots 1 to 32. A slot is skipped when its module number is 0 or is not in the module
      // list, so blanked defaults show nothing. A stored value that is not numeric makes
      // Convert.ToInt32 throw.
      for( int ii = 1; ii <= 32; ii++ )
      {
        // Modulindex aus der DB lesen
        modulIndex = Convert.ToInt32( config.getValue( "FavoriteIndex" + ii, "0" ) );
        if( 0 != modulIndex )
        {
          index = 0;
          // Searches the module list in order; the first module with a matching number supplies
          // the bitmap, and the module number becomes the item's click value.
          foreach( ModulInfo modulInfo in m_arrayModuls )
          {
            if( modulIndex == modulInfo.Index )
            {
              m_favorites.Items.Add( modulInfo.Bitmap, config.getValue( "FavoriteDescription" + ii, String.Empty ), modulIndex );
              break;
            }
            index++;
          }
        }
      }

      // Clicks go to OnFavoriteSelected, which opens the module by its stored number.
      m_favorites.ItemClicked += new TFavoritesClickedEventHandler(OnFavoriteSelected);

      m_panelGroup.Controls.Add( m_favorites );

      // ein erstes Mal skalieren
      ResizeHandler();

      // The resize handler is hooked after the first manual scaling. Deactivate removes it again.
      m_modulPanel.Resize += new System.EventHandler(OnResize);

      panel.ResumeLayout();

      // Noname-Order gibt es?
      if( !config.HasFolder )
      {
        // The displayed ID returned by Noname is turned into a customer ID and announced through
        // OnCustomerChanged with the label NONAME.
        Noname noname = new Noname(database, m_programType);
        DalmeRex.Customer customer = new DalmeRex.Customer(database);
        string customerId = customer.GetCustomerIDFromShowID( noname.SearchOrCreateAndReturnIdShown() );

        OnCustomerChanged( customerId, "NONAME" );
      }

      // Modul "Online Obbera 350" muss angezeigt werden
      if( 0 != ( (int)m_userRights & (int)UserRights.OBBERA_350_ONLINE ) )
      {
        // Users holding the OBBERA_350_ONLINE right bit go straight to the online 350 module, and
        // the first-start question below is skipped.
        OnLinkModul( ModulIndex.Easyheat_OnlineObbera350 );
        return 0;
      }

      // Erster Programmstart auf diesem Rechner?
      if( "0" == config.getValueMachine( "UsageCount", "0" ) )
      {
        // The question is asked from a one-second timer tick, after Activate has returned, rather
        // than inside Activate.
        m_timer = new System.Windows.Forms.Timer();
        m_timer.Enabled = true;
        m_timer.Interval = 1000;
        m_timer.Tick += new EventHandler(OnTimerTick);
      }
      return 0;
    }

    // Anzeige der Nachfrage beim ersten Start
    void OnTimerTick(object sender, System.EventArgs e) 
    {
      // Disabling the timer first means the question appears once. Answering yes switches to the
      // configuration module.
      m_timer.Enabled = false;
      if( Obbera.UI.Errors.Error.showQuestion( m_rm, 19005 ) )
      {
        // Wechsel in die Konfiguration
        OnLinkModul( ModulIndex.Configure );
      }
    }

    public override bool Deactivate()
    {
      // Removing a newly created delegate works because delegates compare by target and method.
      // Once it is removed, the panel no longer calls ResizeHandler after m_favorites is set to
      // null.
      m_modulPanel.Resize -= new System.EventHandler(OnResize);
      m_modulPanel.Controls.Clear();

      m_favorites.Items.Clear();
      m_favorites = null;
      m_modulPanel = null;

      return true;
    }

    void ResizeHandler()
    {
      m_groupControl.Left = 5;
      m_groupControl.Top = 10;
      m_groupControl.Width = m_modulPanel.Width - 16;
      m_groupControl.Height = m_modulPanel.Height - m_groupControl.Top - 10;

      // Berechnung der Grösse der Favoriten
      m_favorites.Width = m_groupControl.Width - 216;
      // Height grows by 60 px per favorite plus 4; for example, 8 favorites give 484 px. Width
      // leaves 216 px of the group box unused.
      m_favorites.Height = (int)( 60 * m_favorites.Items.Count ) + 4;

      // The inner panel is sized to the list's bottom plus 5 px: with a top of 30 and a height of
      // 484, that gives 519.
      m_panelGroup.Height = m_favorites.Bottom + 5;
    }

    void OnResize(object sender, System.EventArgs e)
    {
      ResizeHandler();
    }

    void OnFavoriteSelected(object sender, TFavoritesClickedEventArgs e)
    {
      // Modul aufrufen
      OnLinkModul(e.Index);
    }

    #endregion


  }
}
