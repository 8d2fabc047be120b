// Stand-in host program for AutoCAD, not AutoCAD itself:
//   mono AutoCAD.exe PLUGIN.dll DRAWING.xml...
// loads the plug-in as NETLOAD does, opens each drawing (the last one active) and shows a main window
// with the open drawings, a Close button, a command line and a history pane echoed to standard output.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

public static class Host
{
    static Type _commandClass;
    static readonly Dictionary<Document, object> _commandObjects = new Dictionary<Document, object>();
    static TextBox _textBoxHistory;

    [STAThread]
    static void Main(string[] args)
    {
        System.Windows.Forms.Application.EnableVisualStyles();
        Form mainWindow = CreateMainWindow();
        Load(args[0]);
        foreach (string drawing in args.Skip(1)) Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Open(drawing);
        System.Windows.Forms.Application.Run(mainWindow);
    }

    /// <summary>Loads the plug-in and finds its [assembly: CommandClass] type.</summary>
    public static void Load(string pluginPath)
    {
        // An assembly without a CommandClass attribute fails here with a null reference, whereas
        // AutoCAD then searches the assembly's public types for command methods.
        _commandClass = Assembly.LoadFrom(pluginPath).GetCustomAttribute<CommandClassAttribute>().Type;
        WriteLine("Loaded " + pluginPath);
    }

    /// <summary>Runs the [CommandMethod] of that name, in any case, on the active drawing's instance of the command class.</summary>
    public static void RunCommand(string commandName)
    {
        WriteLine("Command: " + commandName);
        MethodInfo method = _commandClass.GetMethods().FirstOrDefault(m =>
            m.GetCustomAttributes<CommandMethodAttribute>().Any(a => string.Equals(a.GlobalName, commandName, StringComparison.OrdinalIgnoreCase)));
        Document document = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        if (method == null || document == null)
        {
            WriteLine("Unknown command \"" + commandName.ToUpper() + "\".");
            return;
        }

        if (!_commandObjects.ContainsKey(document)) _commandObjects[document] = Activator.CreateInstance(_commandClass);
        try
        {
            method.Invoke(method.IsStatic ? null : _commandObjects[document], null);
        }
        catch (TargetInvocationException ex)
        {
            WriteLine("Command " + commandName + " failed: " + ex.InnerException.Message);
        }
    }

    internal static void WriteLine(string line)
    {
        Console.WriteLine(line);
        _textBoxHistory?.AppendText(line + Environment.NewLine);
    }

    static Form CreateMainWindow()
    {
        DocumentCollection documentManager = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
        Form mainWindow = new Form { Text = "AutoCAD stand-in", Size = new Size(700, 450) };
        ListBox listBoxDrawings = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
        Button buttonClose = new Button { Text = "Close", Dock = DockStyle.Bottom };
        TextBox textBoxCommand = new TextBox { Dock = DockStyle.Bottom };
        _textBoxHistory = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        Panel panelDrawings = new Panel { Dock = DockStyle.Left, Width = 250 };
        panelDrawings.Controls.Add(listBoxDrawings);
        panelDrawings.Controls.Add(buttonClose);
        mainWindow.Controls.Add(_textBoxHistory);
        mainWindow.Controls.Add(textBoxCommand);
        mainWindow.Controls.Add(panelDrawings);

        bool refreshing = false;
        Action refreshDrawings = () =>
        {
            refreshing = true;
            listBoxDrawings.Items.Clear();
            foreach (Document document in documentManager) listBoxDrawings.Items.Add(document);
            listBoxDrawings.SelectedItem = documentManager.MdiActiveDocument;
            refreshing = false;
        };
        documentManager.DocumentActivated += (sender, e) => refreshDrawings();
        listBoxDrawings.SelectedIndexChanged += (sender, e) =>
        {
            if (!refreshing && listBoxDrawings.SelectedItem != null) documentManager.MdiActiveDocument = (Document)listBoxDrawings.SelectedItem;
        };
        buttonClose.Click += (sender, e) =>
        {
            if (documentManager.MdiActiveDocument == null) return;
            documentManager.MdiActiveDocument.CloseAndDiscard();
            refreshDrawings();
        };
        textBoxCommand.KeyDown += (sender, e) =>
        {
            if (e.KeyCode != Keys.Enter || textBoxCommand.Text.Trim() == "") return;
            e.SuppressKeyPress = true;
            string commandName = textBoxCommand.Text.Trim();
            textBoxCommand.Clear();
            RunCommand(commandName);
        };
        return mainWindow;
    }
}
