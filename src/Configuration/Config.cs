/*
 * Keeps the editor's settings in one shared object that is read from an XML file beside the
 * executable and later written back to it. The first read of Instance loads the file, or builds a
 * default object when the file is missing, and hooks the main window's SizeChanged event. Each
 * setter ignores a value equal to the stored one, clamps numbers to a fixed range, and raises
 * PropertyChanged for itself and for the read-only properties derived from it. Those derived
 * properties include brushes, visibilities, thicknesses and pixel sizes. Brushes are built on
 * first read and dropped when their colour changes. Close, or the finalizer of the shared
 * instance, writes every public read/write property that lacks XmlIgnore back to the same file.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;
using Application = System.Windows.Application;
using FontFamily = System.Windows.Media.FontFamily;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using ColorConverter = System.Windows.Media.ColorConverter;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Litera.Configuration
{
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor. The class declares no constructor,
    /// so the implicit one is used, and every field initializer below supplies the default value.
    /// </summary>
    public class Config : INotifyPropertyChanged
    {
        /// <summary>
        /// Deserialize and Serialize both join this name with the executable's startup folder, so
        /// reads and writes always go to the same single file.
        /// </summary>
        private const string CONFIG_FILE = "litera.config.xml";

        #region App Settings
        /// <summary>
        /// When an element is missing from the XML, XmlSerializer never calls its setter, so the
        /// property keeps this initializer value. Older or partial files therefore load with these
        /// defaults.
        /// </summary>
        private bool _autoSave = true;

        [PropertyOrder(0), DisplayName("Enable Autosave")]
        public bool AutoSave
        {
            get { return _autoSave; }
            set 
            { 
                // Every setter in this class follows this pattern. Assigning the value already
                // stored does nothing, so bindings are not refreshed and no change event is
                // raised.
                if (value != _autoSave)
                {
                    _autoSave = value;
                    OnPropertyChanged("AutoSave");
                }
            }
        }

        private bool _saveBackup;

        /// <summary>
        /// Browsable(false) hides the property from the property grid only. It still has a public
        /// getter and setter and no XmlIgnore, so it is saved and loaded with the file.
        /// </summary>
        [DisplayName("Save a Backup Copy"), Browsable(false)]
        public bool SaveBackup
        {
            get { return _saveBackup; }
            set
            {
                if (value != _saveBackup)
                {
                    _saveBackup = value;
                    OnPropertyChanged("SaveBackup");
                }
            }
        }

        private bool _autoLoad = true;

        [PropertyOrder(1), DisplayName("Load Last Document")]
        public bool AutoLoad
        {
            get { return _autoLoad; }
            set 
            {
                if (value != _autoLoad)
                {
                    _autoLoad = value;
                    OnPropertyChanged("AutoLoad");
                }
            }
        }

        private bool _spellCheck;

        [PropertyOrder(0), DisplayName("Spell Check")]
        public bool SpellCheck
        {
            get { return _spellCheck; }
            set
            {
                if (value != _spellCheck)
                {
                    _spellCheck = value;
                    OnPropertyChanged("SpellCheck");
                }
            }
        }

        private bool _longDash;

        [PropertyOrder(1), DisplayName("Insert Long Dash (–)")]
        public bool LongDash
        {
            get { return _longDash; }
            set 
            { 
                if (value != _longDash)
                {
                    _longDash = value;
                    OnPropertyChanged("LongDash");
                }
            }
        }

        private bool _quotesEng;

        [PropertyOrder(2), DisplayName("Insert Quotes (“”)")]
        public bool QuotesEng
        {
            get { return _quotesEng; }
            set 
            { 
                if (value != _quotesEng)
                {
                    _quotesEng = value;
                    OnPropertyChanged("QuotesEng");
                }
            }
        }

        private bool _quotesRus;

        [PropertyOrder(3), DisplayName("Insert Quotes («»)")]
        public bool QuotesRus
        {
            get { return _quotesRus; }
            set
            {
                if (value != _quotesRus)
                {
                    _quotesRus = value;
                    OnPropertyChanged("QuotesRus");
                }
            }
        }

        /// <summary>
        /// Computed from the three replacement flags. It has no setter, so XmlSerializer skips it.
        /// No setter raises a change event under this name, so a binding to it is not told when a
        /// flag changes.
        /// </summary>
        [Browsable(false)]
        public bool AutoReplace
        {
            get { return LongDash || QuotesEng || QuotesRus; }
        }

        /// <summary>
        /// ColorConverter.ConvertFromString returns object, so the result is cast to Color. The
        /// string is parsed once, when each Config is constructed.
        /// </summary>
        private System.Windows.Media.Color _windowBackgroundColor = (Color)ColorConverter.ConvertFromString("#FF333333");

        [DisplayName("Background Color")]
        public System.Windows.Media.Color WindowBackgroundColor 
        { 
            get { return _windowBackgroundColor; }
            set
            {
                if (value != _windowBackgroundColor)
                {
                    _windowBackgroundColor = value;
                    OnPropertyChanged("WindowBackgroundColor");
                }
            }
        }

        private double _windowOpacity = 100;

        [DisplayName("Opacity (%)")]
        public double WindowOpacity 
        {
            get { return _windowOpacity; }
            set 
            {
                if (value != _windowOpacity)
                {
                    _windowOpacity = value;
                    // The equality check runs before clamping. With 100 stored, setting 150 passes
                    // the check, stores 150, is clamped back to 100, and still raises both events.
                    if (_windowOpacity < 0) _windowOpacity = 0;
                    if (_windowOpacity > 100) _windowOpacity = 100;

                    OnPropertyChanged("WindowOpacity");
                    OnPropertyChanged("WindowOpacityCalculated");
                }
            }
        }

        [XmlIgnore(), Browsable(false)]
        public double WindowOpacityCalculated { get { return (WindowOpacity <= 0 ? 1 : WindowOpacity) / 100; } }

        private int _width = 40;

        [PropertyOrder(0), DisplayName("Width (%)")]
        public int Width 
        {
            get { return _width; }
            set 
            {
                if (value != _width)
                {
                    _width = value;
                    // Keeps the percentage between 10 and 100. For example, a file value of 5
                    // loads as 10, because XmlSerializer goes through this setter.
                    if (_width > 100) _width = 100;
                    else if (_width < 10) _width = 10;

                    OnPropertyChanged("Width");
                    OnPropertyChanged("CalculatedWidth");
                }
            }
        }

        [Browsable(false), XmlIgnore()]
        public GridLength CalculatedWidth { get { return new GridLength(Application.Current.Wnd().ObtainRenderSize().Width / 100 * Width); } }

        private int _height = 90;

        [PropertyOrder(1), DisplayName("Height (%)")]
        public int Height
        {
            get { return _height; }
            set
            {
                if (value != _height)
                {
                    _height = value;
                    if (_height > 100) _height = 100;
                    else if (_height < 10) _height = 10;

                    OnPropertyChanged("Height");
                    OnPropertyChanged("CalculatedHeight");
                }
            }
        }

        [Browsable(false), XmlIgnore()]
        public GridLength CalculatedHeight { get { return new GridLength(Application.Current.Wnd().ObtainRenderSize().Height / 100 * Height); } }

        private System.Windows.Media.Color _documentBackgroundColor = Colors.White;

        [PropertyOrder(2), DisplayName("Background Color")]
        public System.Windows.Media.Color DocumentBackgroundColor
        {
            get { return _documentBackgroundColor; }
            set
            {
                if (value != _documentBackgroundColor)
                {
                    _documentBackgroundColor = value;
                    // Clearing the cached brush makes the next read of DocumentBackgroundBrush
                    // build a new brush from the new colour. The brush event below tells bindings
                    // to make that read.
                    _documentBackgroundBrush = null;

                    OnPropertyChanged("DocumentBackgroundColor");
                    OnPropertyChanged("DocumentBackgroundBrush");
                }
            }
        }

        private Brush _documentBackgroundBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush DocumentBackgroundBrush
        {
            // Builds the brush on first read and then returns the same object until the colour
            // setter clears it. The field is private and the property has XmlIgnore, so brushes
            // are never written to the file.
            get { if (_documentBackgroundBrush == null) _documentBackgroundBrush = new SolidColorBrush(DocumentBackgroundColor); return _documentBackgroundBrush; }
        }

        private int _documentBorder = 1;

        [PropertyOrder(3), DisplayName("Border Thickness")]
        public int DocumentBorder
        {
            get { return _documentBorder; }
            set
            {
                if (value != _documentBorder)
                {
                    _documentBorder = value;
                    // Border thickness is kept between 0 and 20.
                    if (_documentBorder > 20) _documentBorder = 20;
                    else if (_documentBorder < 0) _documentBorder = 0;

                    OnPropertyChanged("DocumentBorder");
                }
            }
        }

        private System.Windows.Media.Color _documentBorderColor = Colors.Gray;

        [PropertyOrder(4), DisplayName("Border Color")]
        public System.Windows.Media.Color DocumentBorderColor
        {
            get { return _documentBorderColor; }
            set
            {
                if (value != _documentBorderColor)
                {
                    _documentBorderColor = value;
                    _documentBorderBrush = null;

                    OnPropertyChanged("DocumentBorderColor");
                    OnPropertyChanged("DocumentBorderBrush");
                }
            }
        }

        private Brush _documentBorderBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush DocumentBorderBrush
        {
            get { if (_documentBorderBrush == null) _documentBorderBrush = new SolidColorBrush(DocumentBorderColor); return _documentBorderBrush; }
        }

        private bool _documentRoundedBorder;

        [PropertyOrder(5), DisplayName("Rounded Border")]
        public bool DocumentRoundedBorder
        {
            get { return _documentRoundedBorder; }
            set 
            { 
                if (value != _documentRoundedBorder)
                {
                    _documentRoundedBorder = value;
                    _documentBorderBrush = null;

                    OnPropertyChanged("DocumentRoundedBorder");
                    // Raising DocumentCornerRadius and DocumentRoundedPadding here is the only way
                    // bindings learn that those computed values have changed.
                    OnPropertyChanged("DocumentCornerRadius");
                    OnPropertyChanged("DocumentRoundedPadding");
                }
            }
        }

        [Browsable(false), XmlIgnore()]
        public int DocumentCornerRadius { get { return (DocumentRoundedBorder ? 8 : 0); } }
        [Browsable(false), XmlIgnore()]
        public int DocumentRoundedPadding { get { return (DocumentRoundedBorder ? 2 : 0); } }

        private double _documentOpacity = 100;

        [PropertyOrder(6), DisplayName("Opacity (%)")]
        public double DocumentOpacity
        {
            get { return _documentOpacity; }
            set 
            {
                if (value != _documentOpacity)
                {
                    _documentOpacity = value;
                    if (_documentOpacity < 0) _documentOpacity = 0;
                    if (_documentOpacity > 100) _documentOpacity = 100;

                    OnPropertyChanged("DocumentOpacity");
                    OnPropertyChanged("DocumentOpacityCalculated");
                }
            }
        }

        [XmlIgnore(), Browsable(false)]
        public double DocumentOpacityCalculated { get { return DocumentOpacity / 100; } }

        private int _topMargin = 60;

        [PropertyOrder(7), DisplayName("Top Margin")]
        public int TopMargin
        {
            get { return _topMargin; }
            set 
            {
                if (value != _topMargin)
                {
                    _topMargin = value;
                    // The top margin, like the bottom margin, is kept between 20 and 100. The left
                    // and right margins may go down to 0.
                    if (_topMargin > 100) _topMargin = 100;
                    else if (_topMargin < 20) _topMargin = 20;

                    OnPropertyChanged("TopMargin");
                }
            }
        }

        private int _rightMargin = 50;

        [PropertyOrder(8), DisplayName("Right Margin")]
        public int RightMargin
        {
            get { return _rightMargin; }
            set
            {
                if (value != _rightMargin)
                {
                    _rightMargin = value;
                    // The side margins are clamped to 0–100.
                    if (_rightMargin > 100) _rightMargin = 100;
                    else if (_rightMargin < 0) _rightMargin = 0;

                    OnPropertyChanged("RightMargin");
                }
            }
        }

        private int _bottomMargin = 60;

        [PropertyOrder(9), DisplayName("Bottom Margin")]
        public int BottomMargin
        {
            get { return _bottomMargin; }
            set 
            {
                if (value != _bottomMargin)
                {
                    _bottomMargin = value;
                    if (_bottomMargin > 100) _bottomMargin = 100;
                    else if (_bottomMargin < 20) _bottomMargin = 20;

                    OnPropertyChanged("BottomMargin");
                }
            }
        }

        private int _leftMargin = 50;

        [PropertyOrder(10), DisplayName("Left Margin")]
        public int LeftMargin
        {
            get { return _leftMargin; }
            set 
            {
                if (value != _leftMargin)
                {
                    _leftMargin = value;
                    if (_leftMargin > 100) _leftMargin = 100;
                    else if (_leftMargin < 0) _leftMargin = 0;

                    OnPropertyChanged("LeftMargin");
                }
            }
        }

        private string _font = "Sitka Subheading";

        private FontFamily _fontFamily;

        [PropertyOrder(0), DisplayName("Font Family"), XmlIgnore()]
        public FontFamily FontFamily
        {
            get 
            {
                // Built from the Font string on first read and cached after that. If Font is null
                // or whitespace, the getter returns null. Because the Font setter does not clear
                // this cache, changing Font after the first read does not change the family
                // returned here.
                if (_fontFamily == null && !string.IsNullOrWhiteSpace(Font))
                    _fontFamily = new FontFamily(Font);
                
                return _fontFamily;  
            }
            set
            {
                if (value != _fontFamily)
                {
                    _fontFamily = value;
                    // FontFamily has XmlIgnore, so the family's Source name is copied into Font,
                    // which is what reaches the file. This read needs a non-null value.
                    Font = _fontFamily.Source;
                    OnPropertyChanged("FontFamily");
                }
            }
        }

        [Browsable(false)]
        public string Font 
        {
            get { return _font; }
            // The plain setter raises no event and does not reset the cached FontFamily. During
            // deserialization this setter runs before anything reads FontFamily, so the lazy
            // getter uses the name loaded from the file.
            set { _font = value; }
        }

        private double _fontSize = 18;

        /// <summary>
        /// The ItemsSource attribute makes the property grid offer the items provided by
        /// FontSizeItemsSource. The setter itself accepts any double.
        /// </summary>
        [PropertyOrder(1), DisplayName("Size"), ItemsSource(typeof(FontSizeItemsSource))]
        public double FontSize 
        {
            get { return _fontSize; }
            set 
            {
                if (value != _fontSize)
                {
                    _fontSize = value;
                    OnPropertyChanged("FontSize");
                }
            }
        }
      
        private Color _fontColor = Colors.Black;

        [PropertyOrder(2), DisplayName("Color")]
        public Color FontColor
        {
            get { return _fontColor; }
            set
            {
                if (value != _fontColor)
                {
                    _fontColor = value;
                    _fontColorBrush = null;

                    OnPropertyChanged("FontColor");
                    OnPropertyChanged("FontColorBrush");
                }
            }
        }

        private Brush _fontColorBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush FontColorBrush
        {
            get { if (_fontColorBrush == null) _fontColorBrush = new SolidColorBrush(FontColor); return _fontColorBrush; }
        }

        private bool _fontItalic;

        [PropertyOrder(3), DisplayName("Italic")]
        public bool FontItalic
        {
            get { return _fontItalic; }
            set 
            {
                if (value != _fontItalic)
                {
                    _fontItalic = value;
                    OnPropertyChanged("FontItalic");
                    OnPropertyChanged("FontStyle");
                }
            }
        }

        [Browsable(false)]
        public FontStyle FontStyle { get { return (FontItalic ? FontStyles.Italic : FontStyles.Normal); } }

        private bool _fontBold;

        [PropertyOrder(4), DisplayName("Bold")]
        public bool FontBold
        {
            get { return _fontBold; }
            set
            {
                if (value != _fontBold)
                {
                    _fontBold = value;
                    OnPropertyChanged("FontBold");
                    OnPropertyChanged("FontWeight");
                }
            }
        }

        [Browsable(false)]
        public FontWeight FontWeight { get { return (FontBold ? FontWeights.Bold : FontWeights.Normal); } }

        private int _firstLine;

        [PropertyOrder(0), DisplayName("First Line Indent")]
        public int FirstLine 
        {
            get { return _firstLine; }
            set 
            { 
                if (value != _firstLine)
                { 
                    _firstLine = value; 
                    if (_firstLine > 100) _firstLine = 100; 
                    else if (_firstLine < 0) _firstLine = 0;

                    OnPropertyChanged("FirstLine"); 
                } 
            }
        }

        private int _paraSpacing = 15;

        [PropertyOrder(1), DisplayName("Paragraph Spacing")]
        public int ParaSpacing
        {
            get { return _paraSpacing; }
            set 
            { 
                if (value != _paraSpacing)
                {
                    _paraSpacing = value;
                    if (_paraSpacing > 200) _paraSpacing = 200;
                    else if (_paraSpacing < 0) _paraSpacing = 0;

                    OnPropertyChanged("ParaSpacing");
                    OnPropertyChanged("ParaThickness");
                }
            }
        }

        [Browsable(false)]
        public Thickness ParaThickness
        {
            // Only the bottom edge gets the spacing, so each paragraph is pushed away from the
            // next one. For example, ParaSpacing 15 gives a thickness of (0, 0, 0, 15).
            get { return new Thickness(0, 0, 0, ParaSpacing); }
        }

        private int _lineHeight = 22;

        [PropertyOrder(2), DisplayName("Line Height")]
        public int LineHeight
        {
            get { return _lineHeight; }
            set 
            {
                if (value != _lineHeight)
                {
                    _lineHeight = value;
                    // Line height and paragraph spacing share the range 0–200.
                    if (_lineHeight > 200) _lineHeight = 200;
                    else if (_lineHeight < 0) _lineHeight = 0;

                    OnPropertyChanged("LineHeight");
                }
            }
        }

        private TextAlignment _align = TextAlignment.Justify;

        [PropertyOrder(3), DisplayName("Text Alignment")]
        public TextAlignment Align {
            get { return _align; }
            set 
            { 
                if (value != _align)
                {
                    _align = value;
                    OnPropertyChanged("Align");
                }
            }
        }

        private bool _hyphenation = true;

        [PropertyOrder(4), DisplayName("Hyphenation")]
        public bool Hyphenation
        {
            get { return _hyphenation; }
            set 
            { 
                if (value != _hyphenation)
                {
                    _hyphenation = value;
                    OnPropertyChanged("Hyphenation");
                }
            }
        }

        private System.Windows.Media.Color _popupBorderColor = Colors.DarkGray;

        [PropertyOrder(0), DisplayName("Border Color")]
        public System.Windows.Media.Color PopupBorderColor
        {
            get { return _popupBorderColor; }
            set
            {
                if (value != _popupBorderColor)
                {
                    _popupBorderColor = value;
                    _popupBorderBrush = null;

                    OnPropertyChanged("PopupBorderColor");
                    OnPropertyChanged("PopupBorderBrush");
                }
            }
        }

        private Brush _popupBorderBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush PopupBorderBrush
        {
            get { if (_popupBorderBrush == null) _popupBorderBrush = new SolidColorBrush(PopupBorderColor); return _popupBorderBrush; }
        }

        private int _popupBorder = 1;

        [PropertyOrder(1), DisplayName("Border Thickness")]
        public int PopupBorder
        {
            get { return _popupBorder; }
            set
            {
                if (value != _popupBorder)
                {
                    _popupBorder = value;
                    // Popup border thickness is kept between 0 and 5, a narrower range than the
                    // document border's 0–20.
                    if (_popupBorder > 5) _popupBorder = 5;
                    else if (_popupBorder < 0) _popupBorder = 0;

                    OnPropertyChanged("PopupBorder");
                }
            }
        }

        private System.Windows.Media.Color _popupFontColor = Colors.Black;

        [PropertyOrder(2), DisplayName("Primary Font Color")]
        public System.Windows.Media.Color PopupFontColor
        {
            get { return _popupFontColor; }
            set
            {
                if (value != _popupFontColor)
                {
                    _popupFontColor = value;
                    _popupFontBrush = null;

                    OnPropertyChanged("PopupFontColor");
                    OnPropertyChanged("PopupFontBrush");
                }
            }
        }

        private Brush _popupFontBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush PopupFontBrush
        {
            get { if (_popupFontBrush == null) _popupFontBrush = new SolidColorBrush(PopupFontColor); return _popupFontBrush; }
        }

        private System.Windows.Media.Color _popupInstructionColor = Colors.Gray;

        [PropertyOrder(3), DisplayName("Secondary Font Color")]
        public System.Windows.Media.Color PopupInstructionColor
        {
            get { return _popupInstructionColor; }
            set
            {
                if (value != _popupInstructionColor)
                {
                    _popupInstructionColor = value;
                    _popupInstructionBrush = null;

                    OnPropertyChanged("PopupInstructionColor");
                    OnPropertyChanged("PopupInstructionBrush");
                }
            }
        }

        private Brush _popupInstructionBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush PopupInstructionBrush
        {
            get { if (_popupInstructionBrush == null) _popupInstructionBrush = new SolidColorBrush(PopupInstructionColor); return _popupInstructionBrush; }
        }

        private System.Windows.Media.Color _infoBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFFFFFE1");

        [PropertyOrder(4), DisplayName("Info Background Color")]
        public System.Windows.Media.Color InfoBackgroundColor
        {
            get { return _infoBackgroundColor; }
            set
            {
                if (value != _infoBackgroundColor)
                {
                    _infoBackgroundColor = value;
                    _infoBackgroundBrush = null;

                    OnPropertyChanged("InfoBackgroundColor");
                    OnPropertyChanged("InfoBackgroundBrush");
                }
            }
        }

        private Brush _infoBackgroundBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush InfoBackgroundBrush
        {
            get { if (_infoBackgroundBrush == null) _infoBackgroundBrush = new SolidColorBrush(InfoBackgroundColor); return _infoBackgroundBrush; }
        }

        private System.Windows.Media.Color _errorBackgroundColor = (Color)ColorConverter.ConvertFromString("#FFFAC2D1");

        [PropertyOrder(5), DisplayName("Error Background Color")]
        public System.Windows.Media.Color ErrorBackgroundColor
        {
            get { return _errorBackgroundColor; }
            set
            {
                if (value != _errorBackgroundColor)
                {
                    _errorBackgroundColor = value;
                    _errorBackgroundBrush = null;

                    OnPropertyChanged("ErrorBackgroundColor");
                    OnPropertyChanged("ErrorBackgroundBrush");
                }
            }
        }

        private Brush _errorBackgroundBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush ErrorBackgroundBrush
        {
            get { if (_errorBackgroundBrush == null) _errorBackgroundBrush = new SolidColorBrush(ErrorBackgroundColor); return _errorBackgroundBrush; }
        }

        private bool _showHeader = true;

        [PropertyOrder(0), DisplayName("Show Header")]
        public bool ShowHeader
        {
            get { return _showHeader; }
            set
            {
                if (value != _showHeader)
                {
                    _showHeader = value;
                    OnPropertyChanged("ShowHeader");
                    OnPropertyChanged("HeaderVisibility");
                }
            }
        }

        [Browsable(false)]
        public Visibility HeaderVisibility { get { return ShowHeader ? Visibility.Visible : Visibility.Collapsed; } }

        private System.Windows.Media.Color _headerColor = Colors.Gray;

        [PropertyOrder(1), DisplayName("Header Color")]
        public System.Windows.Media.Color HeaderColor
        {
            get { return _headerColor; }
            set
            {
                if (value != _headerColor)
                {
                    _headerColor = value;
                    _headerColorBrush = null;

                    OnPropertyChanged("HeaderColor");
                    OnPropertyChanged("HeaderColorBrush");
                }
            }
        }

        private Brush _headerColorBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush HeaderColorBrush
        {
            get { if (_headerColorBrush == null) _headerColorBrush = new SolidColorBrush(HeaderColor); return _headerColorBrush; }
        }

        private double _headerFontSize = 14;

        [PropertyOrder(2), DisplayName("Header Size"), ItemsSource(typeof(FontSizeItemsSource))]
        public double HeaderFontSize
        {
            get { return _headerFontSize; }
            set
            {
                if (value != _headerFontSize)
                {
                    _headerFontSize = value;
                    OnPropertyChanged("HeaderFontSize");
                }
            }
        }

        private bool _showFooter = true;

        [PropertyOrder(3), DisplayName("Show Footer")]
        public bool ShowFooter
        {
            get { return _showFooter; }
            set
            {
                if (value != _showFooter)
                {
                    _showFooter = value;
                    OnPropertyChanged("ShowFooter");
                    OnPropertyChanged("FooterVisibility");
                }
            }
        }

        [Browsable(false)]
        public Visibility FooterVisibility { get { return ShowFooter ? Visibility.Visible : Visibility.Collapsed; } }
        
        private System.Windows.Media.Color _footerColor = Colors.Gray;

        [PropertyOrder(4), DisplayName("Footer Color")]
        public System.Windows.Media.Color FooterColor
        {
            get { return _footerColor; }
            set
            {
                if (value != _footerColor)
                {
                    _footerColor = value;
                    _footerColorBrush = null;

                    OnPropertyChanged("FooterColor");
                    OnPropertyChanged("FooterColorBrush");
                }
            }
        }

        private Brush _footerColorBrush;

        [XmlIgnore(), Browsable(false)]
        public Brush FooterColorBrush
        {
            get { if (_footerColorBrush == null) _footerColorBrush = new SolidColorBrush(FooterColor); return _footerColorBrush; }
        }

        private double _footerFontSize = 14;

        [PropertyOrder(5), DisplayName("Footer Size"), ItemsSource(typeof(FontSizeItemsSource))]
        public double FooterFontSize
        {
            get { return _footerFontSize; }
            set
            {
                if (value != _footerFontSize)
                {
                    _footerFontSize = value;
                    OnPropertyChanged("FooterFontSize");
                }
            }
        }

        private string _lastDocument;

        [Browsable(false)]
        public string LastDocument
        {
            get { return _lastDocument; }
            set 
            { 
                // There is no equality check. Every assignment, even of the same path, raises
                // LastDocumentName, and never LastDocument itself.
                _lastDocument = value;
                OnPropertyChanged("LastDocumentName");
            }
        }

        [Browsable(false)]
        public string LastDocumentName 
        {
            get
            {
                // Returns the bare file name. For example, a path ending in "novel.txt" gives
                // "novel". Without a path it returns "(not saved)". This property and HasDocument
                // are read-only, so only LastDocument is stored in the file.
                if (HasDocument)
                {
                    var f = new FileInfo(LastDocument);
                    return Path.GetFileNameWithoutExtension(f.Name);
                }
                else return "(not saved)";
            }
        }

        [Browsable(false)]
        public bool HasDocument
        {
            // A null, empty or whitespace-only path counts as no document.
            get { return !string.IsNullOrWhiteSpace(LastDocument); }
        }

        /// <summary>
        /// An auto-property with a public setter, so it is saved to the file. Changing it raises no
        /// PropertyChanged event.
        /// </summary>
        [Browsable(false)]
        public bool HintContextMenu { get; set; }

        #endregion

        #region Zero
        /// <summary>
        /// A shared all-zero Thickness offered for bindings. XmlIgnore keeps it out of the file
        /// even though it has a setter.
        /// </summary>
        private Thickness _zero = new Thickness(0, 0, 0, 0);
        [XmlIgnore()]
        [Browsable(false)]
        public Thickness Zero { get { return _zero; } set { _zero = value; OnPropertyChanged("Zero"); } }
        #endregion

        #region Instance

        /// <summary>
        /// The finalizer writes the settings file, so settings are saved when the shared instance
        /// is finalized at process exit; no other instance writes. Serialize runs on the finalizer
        /// thread, where an escaping exception would end the process, so a locked file or a
        /// read-only folder leaves the settings unsaved instead.
        /// </summary>
        ~Config()
        {
            // Config does not overload !=, so this compares references. Instances created
            // elsewhere, for example with new Config(), are finalized without writing anything.
            if (this != _instance)
                return;

            try
            {
                // Close writes the file through Serialize.
                Close();
            }
            catch (IOException) { }
            catch (System.UnauthorizedAccessException) { }
        }

        /// <summary>
        /// Set only by the Instance getter. After that, the same object is returned for the rest of
        /// the process.
        /// </summary>
        private static Config _instance;

        [XmlIgnore()]
        public static Config Instance
        {
            get 
            {
                if (_instance == null)
                {
                    // If Deserialize throws, for example when XmlSerializer rejects a malformed
                    // file, _instance stays null and the handler is not attached. The next read of
                    // Instance then tries the file again.
                    _instance = Deserialize();

                    // Subscribes once, with the first read. The handler re-raises CalculatedWidth
                    // and CalculatedHeight because both depend on the window's rendered size,
                    // which this class cannot observe otherwise. The first read of Instance
                    // requires Application.Current.MainWindow to exist.
                    Application.Current.MainWindow.SizeChanged += 
                        (o, e) => { _instance.OnPropertyChanged("CalculatedWidth"); _instance.OnPropertyChanged("CalculatedHeight"); };
                }

                // Every caller shares this one object. Its setters raise events to every binding
                // that targets Instance.
                return _instance; 
            }
        }
     
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing while no handler is attached, which is the case during deserialization. The
        /// names are plain strings, so each one must match a property name exactly, or bindings to
        /// that property will not refresh.
        /// </summary>
        private void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        #endregion

        #region Static Methods

        // Deserialize the configuration from the XML file.
        private static Config Deserialize()
        {
            // StartupPath is the folder of the running executable, so the settings file is looked
            // up there and not in the current working directory.
            var con = new FileInfo(Path.Combine(System.Windows.Forms.Application.StartupPath, CONFIG_FILE));

            if (con.Exists)
            {
                var serializer = new XmlSerializer(typeof(Config));
                // DTD processing is turned off and no resolver is set, so the reader loads nothing
                // the file references from outside itself.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

                using (var reader = con.OpenText())
                using (var xmlReader = XmlReader.Create(reader, settings))
                {
                    // XmlSerializer calls the implicit constructor and then the public setters, so
                    // every clamp applies to the stored values. For example, DocumentBorder 50 in
                    // the file loads as 20. The using blocks close the reader and the file on
                    // every path, including when an exception is thrown.
                    return (Config)serializer.Deserialize(xmlReader);
                } 
            }
            else
            {
                // With no file present, the result is an object holding only the field-initializer
                // defaults.
                return new Config();
            }
        }

        // Serialize the configuration into the XML file.
        private static void Serialize(Config obj)
        {
            var con = new FileInfo(Path.Combine(System.Windows.Forms.Application.StartupPath, CONFIG_FILE));

            // Each call builds a new serializer over the same Config type that Deserialize reads,
            // so the element names in the file match on both sides.
            var serializer = new XmlSerializer(typeof(Config));
            
            // FileMode.Create replaces an existing file or creates a new one, so each save
            // rewrites the whole file rather than merging with it.
            using (var stream = con.Open(FileMode.Create))
            {
                // Only public read/write properties without XmlIgnore are written. Brushes,
                // calculated sizes, visibilities and FontFamily are left out, and FontFamily is
                // restored from Font on the next load.
                serializer.Serialize(stream, obj);
            }
        }

        #endregion

        /// <summary>
        /// Writes the current values right away. When this object is the shared instance, its
        /// finalizer also calls Close at process exit, so the file may be written twice.
        /// </summary>
        public void Close()
        {
            Config.Serialize(this);
        }
    }
}
