/*
 * Loads the settings from settings.json in the program folder, or uses the defaults when the file
 * is missing or holds JSON null, and shows three sets of service address, platform code and tool
 * code for editing. OK writes the edited text back and saves. ExchangeConfig copies the set chosen
 * by appType into GlobalParams and saves that choice. Save always writes the whole object, so the
 * fields this dialog does not show are written back as they were loaded. LogSetting builds a
 * log4net configuration from LogLevel each time it is read.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json;

namespace App_SignUtility
{
    /// <summary>
    /// 设置：各版本的服务地址、平台编码、工具编码及日志级别，保存在程序目录的 settings.json
    /// </summary>
    public partial class FormSettings : Form
    {
        /// <summary>
        /// settings.json 的内容
        /// </summary>
        private class SettingValues
        {
            /// <summary>
            /// ExchangeConfig uses 1 for buyer and 2 for expert, and treats any other value as the
            /// general set.
            /// </summary>
            public int AppType = 0;
            /// <summary>
            /// CanSet and CanExchange are only read here. They have no text box, so saving keeps
            /// their loaded values.
            /// </summary>
            public bool CanSet = true;
            public bool CanExchange = true;
            public string ServiceUrl = "http://127.0.0.1:18080/";
            public string PlatformCode = "";
            public string BuyerServiceUrl = "http://127.0.0.1:18080/";
            public string BuyerPlatformCode = "";
            public string BuyerToolCode = "";
            public string ExpertServiceUrl = "http://127.0.0.1:18080/";
            public string ExpertPlatformCode = "";
            public string ExpertToolCode = "";
            /// <summary>日志级别（log4net：ALL、DEBUG、INFO、WARN、ERROR、OFF）</summary>
            public string LogLevel = "ALL";
        }

        private SettingValues values;

        /// <summary>
        /// The path is joined without adding a separator, so assemblyDir must already end with one.
        /// </summary>
        private static string SettingsPath => GlobalParams.assemblyDir + "settings.json";

        public int AppType => values.AppType;
        public bool CanSet => values.CanSet;
        public bool CanExchange => values.CanExchange;
        public string ServiceUrl => values.ServiceUrl;
        public string PlatformCode => values.PlatformCode;
        public string BuyerServiceUrl => values.BuyerServiceUrl;
        public string BuyerPlatformCode => values.BuyerPlatformCode;
        public string BuyerToolCode => values.BuyerToolCode;
        public string ExpertServiceUrl => values.ExpertServiceUrl;
        public string ExpertPlatformCode => values.ExpertPlatformCode;
        public string ExpertToolCode => values.ExpertToolCode;

        /// <summary>
        /// log4net 配置：按天写入程序目录下 Log 文件夹
        /// </summary>
        public XmlElement LogSetting
        {
            get
            {
                var doc = new XmlDocument();
                // LogLevel is inserted into the XML as it is. The empty file value is filled on
                // the next line. With date rolling and staticLogFileName false, the log file name
                // comes from the date pattern.
                doc.LoadXml("<log4net><appender name=\"file\" type=\"log4net.Appender.RollingFileAppender\">"
                    + "<file value=\"\" /><appendToFile value=\"true\" /><rollingStyle value=\"Date\" /><datePattern value=\"yyyyMMdd'.log'\" /><staticLogFileName value=\"false\" />"
                    + "<layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%date [%thread] %-5level %message%newline\" /></layout>"
                    + "</appender><root><level value=\"" + values.LogLevel + "\" /><appender-ref ref=\"file\" /></root></log4net>");
                ((XmlElement)doc.SelectSingleNode("//file")).SetAttribute("value", Path.Combine(GlobalParams.assemblyDir, "Log") + Path.DirectorySeparatorChar);
                // A new document is built on every read, so a changed LogLevel takes effect on the
                // next read.
                return doc.DocumentElement;
            }
        }

        public FormSettings()
        {
            InitializeComponent();
            // Fields missing from the JSON keep their initializer defaults. Malformed JSON throws
            // out of the constructor.
            values = File.Exists(SettingsPath)
                ? JsonConvert.DeserializeObject<SettingValues>(File.ReadAllText(SettingsPath)) ?? new SettingValues()
                : new SettingValues();
            textBoxServiceUrl.Text = values.ServiceUrl;
            textBoxPlatformCode.Text = values.PlatformCode;
            textBoxBuyerServiceUrl.Text = values.BuyerServiceUrl;
            textBoxBuyerPlatformCode.Text = values.BuyerPlatformCode;
            textBoxBuyerToolCode.Text = values.BuyerToolCode;
            textBoxExpertServiceUrl.Text = values.ExpertServiceUrl;
            textBoxExpertPlatformCode.Text = values.ExpertPlatformCode;
            textBoxExpertToolCode.Text = values.ExpertToolCode;
            buttonOK.Click += ButtonOK_Click;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // Only the text fields are replaced. AppType, CanSet, CanExchange and LogLevel keep
            // their current values.
            values.ServiceUrl = textBoxServiceUrl.Text.Trim();
            values.PlatformCode = textBoxPlatformCode.Text.Trim();
            values.BuyerServiceUrl = textBoxBuyerServiceUrl.Text.Trim();
            values.BuyerPlatformCode = textBoxBuyerPlatformCode.Text.Trim();
            values.BuyerToolCode = textBoxBuyerToolCode.Text.Trim();
            values.ExpertServiceUrl = textBoxExpertServiceUrl.Text.Trim();
            values.ExpertPlatformCode = textBoxExpertPlatformCode.Text.Trim();
            values.ExpertToolCode = textBoxExpertToolCode.Text.Trim();
            // If the write fails, the exception stops DialogResult from being set, so the dialog
            // stays open.
            Save();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 切换版本（0：通用；1：采购人；2：专家），记住所选版本
        /// </summary>
        public void ExchangeConfig(int appType)
        {
            // This reads values, not the text boxes, so any unsaved edits in the dialog are not
            // applied.
            GlobalParams.appType = appType;
            if (appType == 1)
            {
                GlobalParams.serviceUrl = BuyerServiceUrl;
                GlobalParams.platformCode = BuyerPlatformCode;
                GlobalParams.toolCode = BuyerToolCode;
            }
            else if (appType == 2)
            {
                GlobalParams.serviceUrl = ExpertServiceUrl;
                GlobalParams.platformCode = ExpertPlatformCode;
                GlobalParams.toolCode = ExpertToolCode;
            }
            else
            {
                GlobalParams.serviceUrl = ServiceUrl;
                GlobalParams.platformCode = PlatformCode;
                // The general set has no tool code, so it is cleared to stop a previous version's
                // code from lingering.
                GlobalParams.toolCode = "";
            }
            // Storing the choice lets the next load of the settings remember the chosen version.
            values.AppType = appType;
            Save();
        }

        private void Save()
        {
            // Overwrites the whole file with indented JSON.
            File.WriteAllText(SettingsPath, JsonConvert.SerializeObject(values, Newtonsoft.Json.Formatting.Indented));
        }
    }
}
