using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using MenuLib;
using FWDataModel;

namespace MenuLib
{
    /// <summary>
    /// This class define table layout for element on graph into the menu group components.
    /// </summary>
    public class MenuTableLayoutBuilder : MenuTableLayout
    {
        private MenuWizard _Menu { get; set; }

        public MenuWizard GetMenu { get { return this._Menu; } }

        /// <summary>
        /// Collects the Atomic-to-widget map of every group on the page. An Atomic instance that
        /// appears in two groups would make Add throw.
        /// </summary>
        public Dictionary<Atomic, MenuElementInterface> DGraph2Atomic { get; private set; }

        public MenuTableLayoutBuilder(MenuWizard menu, IDataAccess IDMI, IModel IMenuModel)
        {
            DGraph2Atomic = new Dictionary<Atomic, MenuElementInterface>();

            // Layout is suspended while all rows are added and resumed at the end, which avoids a
            // relayout for each control.
            this.SuspendLayout();
            this.Name = menu.Title;
            this.AddColumnAuto();

            Label lblTitleLayout = new Label();
            lblTitleLayout.Font = new Font("Arial Rounded MT Bold", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblTitleLayout.Text = menu.Title;
            lblTitleLayout.TextAlign = ContentAlignment.MiddleCenter;
            lblTitleLayout.Anchor = AnchorStyles.None;
            lblTitleLayout.Dock = DockStyle.Fill;
            lblTitleLayout.AutoSize = false;

            // The title always takes row 0, so groups start at row 1.
            this.Controls.Add(lblTitleLayout, 0, 0);

            int row = 1;

            //wall paper
            if(menu.Uuid_WallPaper != null)
            {
                Element el = IDMI.GetElementObj(menu.Uuid_WallPaper);

                // Only the first enum path is used as wallpaper, and only when that file exists.
                // If loading the bitmap fails, the page is shown without a background.
                if(el != null && el.Properties.IsEnumPath && System.IO.File.Exists(el.Properties.EnumPath[0]))
                {
                    try
                    {
                        this.BackgroundImage = new Bitmap(el.Properties.EnumPath[0]);
                        this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
                    }
                    catch(Exception e)
                    {

                    }
                    

                }
            }



            foreach (Group group in menu.LGroup)
            {
                WizardGroupBox gpbx = new WizardGroupBox();
                gpbx.Transparency();
                gpbx.Text = group.Title;
                gpbx.Font = new Font("Arial Rounded MT Bold", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                gpbx.AutoSize = true;
                gpbx.AutoSizeMode = AutoSizeMode.GrowOnly;
                gpbx.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                // The minimum height gives about 33 pixels per element, for example 4 elements
                // give 550x132.
                gpbx.MinimumSize = new System.Drawing.Size(550, group.LAtomic.Count() * 33);
                GroupLayout layout = new GroupLayout(group.LAtomic, IMenuModel);

                //record index
                foreach (var item in layout.DAE)
                {
                    this.DGraph2Atomic.Add(item.Key, item.Value);
                }

                gpbx.Controls.Add(layout);
                this.AddRowAuto();
                // The row counter and AddRowAuto advance together, so each group gets its own
                // auto-sized row.
                this.Controls.Add(gpbx, 0, row);
                row++;
            }

            this._Menu = menu;
            this.Refresh();

            this.AutoScroll = true;
            this.ResumeLayout();
        } // construct
    } // class

    /// <summary>
    /// This class defines group layout for element on graph into the menu group components.
    /// </summary>
    public class GroupLayout : MenuTableLayout
    {
        public int Heigth { get; set; }

        /// <summary>
        /// List of graphic component of a group into group box.
        /// </summary>
        public Dictionary<Atomic, MenuElementInterface> DAE = new Dictionary<Atomic, MenuElementInterface>();

        /// <summary>
        /// Construct layout for group box container.
        /// </summary>
        /// <param name="LAtomic"></param>
        /// <param name="IMenuModel"></param>
        public GroupLayout(List<Atomic> LAtomic, IModel IMenuModel)
        {
            int row = 0;

            //multiple choice box (radiox and checkbox) on the same group
            if (this.CatchMultiplebox(LAtomic) > 1)
            {
                List<MenuElementInterface> LMWidgets = new List<MenuElementInterface>();

                foreach (var item in LAtomic)
                {
                    ElementFormat element = new ElementFormat(item.DME, item, IMenuModel);
                    this.DAE.Add(item, element);
                    LMWidgets.Add(element);
                }
                //one row for group box
                this.Controls.Add(new MenuGraphFactoryElement(LAtomic, LMWidgets).TLPEl, 0, row);
            }
            else //each atomic in one row
            {
                foreach (var item in LAtomic)
                {
                    //add new row
                    this.AddRowAuto();

                    ElementFormat element = new ElementFormat(item.DME, item, IMenuModel);
                    MenuGraphFactoryElement factory = new MenuGraphFactoryElement(item, element);

                    //recording
                    this.DAE.Add(item, element);

                    this.Controls.Add(factory.TLPEl, 0, row);

                    row++;

                } // foreach
            }

            this.TabIndex = 0;
            // docked at the top, not filling: the auto-sized group box then fits its fields
            this.Dock = DockStyle.Top;

        } // construct

        /// <summary>
        /// This function checks if the group box is devoted to one checkbox or radiobox ( true) or to several radiobox or checkbox grouped (false).
        /// True , checkbox and ratiobox are grouped on the same container
        /// </summary>
        /// <param name="LAtomic"></param>
        /// <returns></returns>
        public int CatchMultiplebox(List<Atomic> LAtomic)
        {
            // Returns 0 when any element is neither CHECKBOX nor RADIOBOX, or when the two kinds
            // are mixed. Otherwise it returns how many elements share the one kind, which is 0 for
            // an empty list.
            int num_chck = 0;

            int num_rda = 0;

            //count akk check box and radio boxes
            foreach(var atomic in LAtomic)
            {
                switch(atomic.Layout.Layout)
                {
                    case MENU_LAYOUT.LAYOUT.CHECKBOX:
                        num_chck++;
                        break;

                    case MENU_LAYOUT.LAYOUT.RADIOBOX:
                        num_rda++;
                        break;

                    //it is not possible to know if it is a group box devoted to layout
                    default:
                        return 0;
                }
            }

            //if num_crk and num_rda are not zero it means that wizard menu model is not coorect
            if(num_chck > 0 && num_rda > 0)
            {
                return 0;
            }

            //all aonly radioxbox and checkbox devoted to layout
            if(num_chck == 0)
            {
                return num_rda;
            }

            //all aonly radioxbox and checkbox devoted to layout
            else
            {
                return num_chck;
            }
            
        } // func

    } // class
} // namespace
