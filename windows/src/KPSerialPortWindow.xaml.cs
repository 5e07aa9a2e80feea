/*
 * Lets the user pick a serial port for a KP312 printer, test it with a print, and save the choice.
 * The constructor lists the port names the system reports, leaving out any that are keys in the
 * given dictionary. Print opens the selected port for a single test print and then closes it. Save
 * writes the selection, held in the kpportname field, to config\kpport.xml.
 */
namespace windows
{
  using System;
  using System.Collections.Generic;
  using System.IO.Ports;
  using System.Text;
  using System.Windows;
  using System.Xml;
  using System.Xml.Serialization;
  using pelranix;
  using devices;


  /// <summary>
  /// Логика взаимодействия для KPSerialPortWindow.xaml
  /// </summary>
  public partial class KPSerialPortWindow : Window
  {
    private IPrinter Printer;
    private KPPortName kpportname;
	  
	  /// <summary>
    /// Конструктор для создания окна с событиями
    /// </summary>
    /// <param name="notAccesiblePort">Недоступные порты</param>
    public KPSerialPortWindow(Dictionary<string , string> notAccesiblePort)
    {
      this.InitializeComponent();

      foreach (var str in SerialPort.GetPortNames())
      {
        if (notAccesiblePort != null && !notAccesiblePort.ContainsKey(str)) 
        {
          this.lBSerialPort.Items.Add(str);
        }
      }
      this.kpportname = new KPPortName();
    }

    private void btnPrint_Click(object sender, RoutedEventArgs e)
    {
      String selectedSerialPort = null;

      if (this.lBSerialPort.SelectedIndex != -1)
      {
        selectedSerialPort = this.lBSerialPort.SelectedItem.ToString();
      }

      if (!String.IsNullOrEmpty(selectedSerialPort))
      {
        SerialPort port = null;
        // Any failure while opening or printing is ignored. The finally block still closes and
        // disposes the port.
        try
        {
           port = new SerialPort(selectedSerialPort);
           port.Parity = Parity.None;
           // These are fixed settings: 115200 baud, no parity, a 500 ms read timeout and a 1000 ms
           // write timeout.
           port.BaudRate = 115200;
           port.ParityReplace = 1;
           port.ReadTimeout = 500;
           port.WriteTimeout = 1000;
           port.Open();
           KP312.TextPrint(port);
        }
        catch
        {          
        }
        finally
        {
          if (port.IsOpen)
          {
            port.Close();
          }
          port.Dispose();
        }
      }
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void btnSave_Click(object sender, RoutedEventArgs e)
    {
      // With nothing selected, ComPort keeps its previous value, which is null in a new window.
      if (this.lBSerialPort.SelectedIndex != -1 )
      {
        this.kpportname.ComPort = this.lBSerialPort.SelectedItem.ToString();
      }
      XmlWriter writer = null;
      try
      {
        // The path is built from the process's current directory, not the program's folder. If the
        // config folder is missing, this throws and the catch shows the message.
        writer = new XmlTextWriter(Environment.CurrentDirectory + "\\config\\kpport.xml", Encoding.Default);
        XmlSerializer mySerializer = new XmlSerializer(typeof(KPPortName));
        mySerializer.Serialize(writer, this.kpportname);  
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
        return;
      }
      finally
      {
        if (writer != null)
        {
          writer.Close();
        }
      }
     // The window closes only when saving succeeded.
     this.Close();
    }
  }

  /// <summary>
  /// This is the object XmlSerializer writes to kpport.xml; it holds only the ComPort element.
  /// </summary>
  [Serializable]
  public class KPPortName  
  {
    private string com_port;
    [XmlElement()]
    public string ComPort 
    {
      get
      {
        return this.com_port;
      }
      set
      {
        this.com_port = value;
      }
    }
  }
}
