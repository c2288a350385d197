/*
 * Builds the host's main window around an ArcGIS map control. A toolbar control and a TOC control
 * are buddied to the map, three library commands become ToolStrip buttons, and the menus and the
 * layer list open the library's layer-properties window or a parcel report. The constructor loads
 * the main workspace's feature classes into the map, then lists the layer names in map order, so a
 * list index is also a map layer index, which SelectedLayer relies on. Button clicks go through
 * OnToolClick, ShowLayerProp reuses one shared dialog, and ShowReport opens a new report window on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using MelreRia.CommModule;

namespace HostDemo
{
    /// <summary>
    /// The main form: a map control with the main workspace's layers, a toolbar of the library's
    /// commands, and menus that open the library's layer-properties and report windows.
    /// </summary>
    internal class MainForm : Form
    {
        private readonly AxMapControl m_axMap = new AxMapControl { Dock = DockStyle.Fill, BackColor = Color.White };
        /// <summary>
        /// Set once in the constructor from the ActiveX control's Object; every map access in this
        /// form goes through it.
        /// </summary>
        private readonly IMapControl2 m_map;
        private readonly ToolbarControlClass m_toolbar = new ToolbarControlClass();
        private readonly TOCControlClass m_toc = new TOCControlClass();
        private readonly ListBox m_lstLayers = new ListBox { Dock = DockStyle.Left, Width = 180 };
        private readonly ToolStrip m_bar = new ToolStrip();

        public MainForm()
        {
            Name = "frmMain";
            Text = "HostDemo - MelreRia.CommModule";
            ClientSize = new Size(760, 480);
            // This must come before the two SetBuddyControl calls, which need the map interface
            // rather than the ActiveX wrapper.
            m_map = (IMapControl2)m_axMap.Object;
            m_toolbar.SetBuddyControl(m_map);
            m_toc.SetBuddyControl(m_map);

            // The toolbar control creates each command with itself as the hook (OnCreate); a button click
            // runs a command's OnClick, or makes a tool the current tool.
            foreach (ICommand cmd in new ICommand[] { new NoneOperate(), new NoImplement(), new ExitApp() })
            {
                // m_toolbar is never added to Controls, so it only holds the commands and the
                // current tool; the visible buttons are the ToolStrip items built below.
                m_toolbar.AddItem(cmd);
                // The Tag holds the command for OnToolClick. The cast assumes that each command
                // derives from BaseCommand.
                ToolStripButton btn = new ToolStripButton(cmd.Caption, ((BaseCommand)cmd).Bitmap) { ToolTipText = cmd.Tooltip, Tag = cmd };
                btn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                btn.Click += OnToolClick;
                m_bar.Items.Add(btn);
            }

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem mnuMap = new ToolStripMenuItem("地图(&M)");
            // With no list selection SelectedLayer gives null, so this item then opens the same
            // map view as the next one.
            mnuMap.DropDownItems.Add("图层属性(&L)...", null, (s, e) => ShowLayerProp(SelectedLayer()));
            mnuMap.DropDownItems.Add("地图属性(&P)...", null, (s, e) => ShowLayerProp(null));
            ToolStripMenuItem mnuReport = new ToolStripMenuItem("报表(&R)");
            mnuReport.DropDownItems.Add("地类图斑报表(&D)...", null, (s, e) => ShowReport());
            menu.Items.AddRange(new ToolStripItem[] { mnuMap, mnuReport });
            m_lstLayers.DoubleClick += (s, e) => ShowLayerProp(SelectedLayer());

            StatusBar status = new StatusBar { ShowPanels = true };
            status.Panels.Add(new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Spring });
            // WinForms docks from the last control in the collection to the first, so the status
            // bar takes the bottom, the menu the top, the toolbar the strip under it, the list the
            // left side, and the map fills what is left.
            Controls.AddRange(new Control[] { m_axMap, m_lstLayers, m_bar, menu, status });
            MainMenuStrip = menu;

            // The main workspace's feature classes become the map's layers.
            MapHelper.LoadSysFeatureClass(m_map, ConfigurationManager.AppSettings["XZQH"]);
            // The list is filled once, so its indices match the map's layers only while the layers
            // stay unchanged.
            for (int i = 0; i < m_map.LayerCount; i++)
                m_lstLayers.Items.Add(m_map.Map.get_Layer(i).Name);
            // A layer is preselected so that the layer-properties item has a target without a
            // click.
            if (m_lstLayers.Items.Count > 0) m_lstLayers.SelectedIndex = 0;
            WinHelper.SetOperateInfo(this, "主工作空间：" + Path.GetFullPath(MapHelper.MainWorkspace.PathName), false);
        }

        private void OnToolClick(object sender, EventArgs e)
        {
            ICommand cmd = (ICommand)((ToolStripItem)sender).Tag;
            ITool tool = cmd as ITool;
            if (tool == null)
            {
                // A plain command runs at once and leaves the current tool and the button checks
                // as they are.
                cmd.OnClick();
                return;
            }
            m_toolbar.CurrentTool = tool;
            // A tool with no cursor of its own gets the default arrow.
            m_axMap.Cursor = ((BaseTool)tool).Cursor ?? Cursors.Default;
            // Only ToolStripButtons are added to m_bar, so the cast holds. Reference equality
            // marks just the current tool's button as checked.
            foreach (ToolStripItem item in m_bar.Items)
                ((ToolStripButton)item).Checked = item.Tag == m_toolbar.CurrentTool;
        }

        private ILayer SelectedLayer()
        {
            return m_lstLayers.SelectedIndex < 0 ? null : m_map.Map.get_Layer(m_lstLayers.SelectedIndex);
        }

        /// <summary>One properties window for the map, showing the given layer (null: the map itself).</summary>
        private void ShowLayerProp(ILayer layer)
        {
            frmLayerProp dlg = frmLayerProp.LayerPropDialog;
            // The tab name picks the page that opens: "tpSource" when showing the map, "tpGeneral"
            // for a layer.
            dlg.UpdateMapLayer(m_toc, m_map.Map, layer, layer == null ? "tpSource" : "tpGeneral");
            // The dialog is shared, so it is shown only when hidden, and Activate then brings it
            // to the front either way.
            if (!dlg.Visible) dlg.Show(this);
            dlg.Activate();
        }

        /// <summary>Fills the shipped template Parcels.cll with the parcels of the work layer.</summary>
        private void ShowReport()
        {
            // The work layer is named in the config's appSettings and opened as a plain table for
            // the report.
            ITable table = (ITable)((IFeatureWorkspace)MapHelper.MainWorkspace).OpenFeatureClass(ConfigurationManager.AppSettings["workLayer"]);
            frmReport rpt = new frmReport();
            rpt.SetCustomMarco(new Dictionary<string, string> { { "Title", "地类图斑统计" } });
            // The template is read from the exe's folder, not from the current directory.
            rpt.LoadData(table, Path.Combine(Application.StartupPath, "Parcels.cll"), "地类图斑报表");
            rpt.Show(this);
        }
    }
}
