/*
 * Shows a firmware patch's settings and then either sends them to a device or writes them into a
 * binary image. On load, the patch file is read and a matching data model is found on disk. The
 * patch's UUID values are copied into that model, and a preview panel is built with CANCEL plus
 * SEND (no image path) or APPLY (image path given). SEND turns the settings into NMEA command
 * lines that a background scheduler streams to the device, while APPLY writes a patched copy of
 * the image. The scheduler's callbacks and the close requests are passed to the UI thread with
 * BeginInvoke whenever they arrive from another thread.
 */
using FWDataModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace AlraLio.Forms
{
    public class FormDataModelPreview : Form
    {
        /// <summary>
        /// Preview panel, created in the Load handler; the button handlers and the scheduler
        /// callbacks all use it, so they assume Load got past both early returns.
        /// </summary>
        private AlraLio.Layout.FWDataModelPreview FWDMP;
        private string Pathpatch;
        private DataModelInterfaceImpl DMC;
        /// <summary>
        /// Config manager that gets the chosen data model in Load and later produces either the
        /// NMEA command text or the patched binary from it.
        /// </summary>
        private FW_Config_Manager.FWCfgManager FWCfgMgr;
        /// <summary>
        /// Set when a SEND transfer starts and cleared in the finish handler; while set, CANCEL
        /// cancels the transfer instead of closing the form.
        /// </summary>
        bool UpdateInProgress = false;
        /// <summary>
        /// Null means device mode (SEND button), a path means image mode (APPLY button); the Load
        /// handler and the SEND and APPLY branches all test it.
        /// </summary>
        private string binImage;

        string _device;
        AlraLio.Utils.NMEACmdScheduler nmea_scheduler = null;
        /// <summary>
        /// Created just before each scheduler start, so it is never null while UpdateInProgress is
        /// true and CANCEL can call Cancel on it.
        /// </summary>
        CancellationTokenSource cts = null;
        private IContainer components = null;

        public FormDataModelPreview(string PathPatch, string device, string WizardName="", string binImageFullPath=null)
        {
            InitializeComponent();
            this.Pathpatch = PathPatch;
            // A null or empty wizard name falls back to the generic viewer title.
            if (WizardName == null || WizardName.Count() == 0)
            {
                this.Text = "Firwmware Setting viewer";
            }
            else
            {
                this.Text = WizardName;
            }
            // The manager is created here but gets no data model until Load calls
            // SetDataModelInstance.
            this.FWCfgMgr = new FW_Config_Manager.FWCfgManager();
            this._device = device;
            this.binImage = binImageFullPath;
        }

        private void FormDataModelPreview_Load(object sender, EventArgs e)
        {
            PatchFileLib.PatchFile PF;
            try
            {
                PF = new PatchFileLib.PatchFile();
                // Any exception while reading the patch, including a bad path, goes to the single
                // catch below and closes the form.
                PF.ReadPatchFile(Pathpatch);
            }
            catch (Exception)
            {
                MessageBox.Show("Cannot load patch file !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
                return;
            }
            //recupere la liste des vers compatible
            DMC = GetDataModelCompliant(PF.GetCompliantSWCfg);
            // A null result means no model file matched the patch's compatible IDs, or the search
            // itself failed.
            if (DMC == null)
            {
                MessageBox.Show("No data model compliant found for your patch !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
                return;
            }            
            // The manager must hold the model before the preview is built, because the preview and
            // the later SEND and APPLY steps read through it.
            FWCfgMgr.SetDataModelInstance(DMC);
            //recupere les valeurs uuid et maj datamodel
            foreach (KeyValuePair<string, object> kp in PF.GetUUIDValues)
            {
                // Each UUID key from the patch is turned into a UUID object and its value written
                // into the model, so the preview shows the patched values.
                DMC.UpdateElementValue(UUID.FactoryUUID(kp.Key), kp.Value);
            }

            // The choice of button set here decides which branch of FWDMP_BTEvent can run later.
            if (binImage == null)
            {
                //prepare l'affichage de la dataview en passant juste cancel et send
                FWDMP = new Layout.FWDataModelPreview(FWCfgMgr, DMC, new List<Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL>() { AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.CANCEL, AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.SEND }, only_modified_element: true);
            }
            else
            {
                //prepare l'affichage de la dataview en passant juste cancel et apply
                FWDMP = new Layout.FWDataModelPreview(FWCfgMgr, DMC, new List<Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL>() { AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.CANCEL, AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.APPLY }, only_modified_element: true);
            }

            // All button clicks on the preview are routed through FWDMP_BTEvent.
            FWDMP.BTEvent += FWDMP_BTEvent;

            this.Controls.Add(FWDMP);
        }

        /// <summary>
        /// Closes the form on the UI thread: it queues the close with BeginInvoke when called from
        /// another thread, or runs it at once otherwise; errors during the close are swallowed.
        /// </summary>
        private void closeForm()
        {

            MethodInvoker mi_close = delegate ()
            {
                try
                {
                    this.Close();
                }
                catch (Exception ex)
                {

                }
            };
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(mi_close);
                }
                else
                {
                    mi_close.Invoke();
                }
            }
            catch (Exception ex)
            {

            }
        }



            /// <summary>
            /// recupere le dataModel compatible avec la liste d'ID passé en paramètre
            /// </summary>
            /// <param name="SWCfgIDs"></param>
            /// <returns></returns>
            private DataModelInterfaceImpl GetDataModelCompliant(List<string> SWCfgIDs)
        {
            // Stays null unless a matching model is returned from inside the loop, so every
            // failure path returns null.
            DataModelInterfaceImpl PotentialDataModel = null;

            try
            {
                //parcours le repertoire des dataModel
                string[] Datamodels = Directory.GetFiles(Path.GetFullPath(Tools.AppSettings.GetDataModels), "DataModel*");


                // An empty folder returns null at once without looking at the IDs.
                if (Datamodels.Length == 0) return PotentialDataModel;

                foreach (var item in Datamodels)
                {
                    //comparaison du nom du dataModel avec le fw config version du patch
                    if (Path.GetFileName(item).Contains(SWCfgIDs[0]))
                    {
                        //on instancie  un datamodel*
                        DataModelInterfaceImpl DMC = new DataModelInterfaceImpl();
                        // Files that fail to load are skipped, and the search goes on with the
                        // next file.
                        if (DMC.LoadDataModel(item) == true)
                        {
                            //recherche une correspondant d'id entre le dataModel et le fw_cfg du patch
                            foreach (string swid in SWCfgIDs)
                            {
                                if (DMC.GetFWConfigVersion().EndsWith(swid))
                                {
                                    //un datamodel compatible est trouvé
                                    return DMC;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the method then returns null, which the caller
                // reports to the user.
                Tools.TSConsole.WriteLine(ex.ToString());
            }

            return PotentialDataModel;
        }

        private void FWDMP_BTEvent(object sender, Layout.ButtonDashBoard.ButtonEvent evt)
        {
            try
            {
                switch (evt.type)
                {
                    case AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.CANCEL:
                        // With no transfer running, CANCEL simply closes the form.
                        if (!UpdateInProgress)
                        {
                            closeForm();
                        }
                        else
                        {
                            //interruption update
                            cts.Cancel();
                        }
                        break;
                    case AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.APPLY:
                        //on saisie uniquement sur un fichier image bin pour l'instant
                        if (binImage != null)
                        {
                            // The patched copy goes next to the source with a "cfg_" prefix, so
                            // "dir\\app.bin" becomes "dir\\cfg_app.bin" and the original is left
                            // as it is.
                            string outputFile = Path.Combine(Path.GetDirectoryName(binImage), "cfg_" + Path.GetFileName(binImage));
                            int res = FWCfgMgr.ApplyPatchToBinaryImage(binImage, outputFile);

                            // APPLY is disabled before the result dialog so it cannot be run
                            // again, and the form closes whether the patch succeeded or failed.
                            FWDMP.BTDashBoard.Enable(AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.APPLY, false);
                            // A return value of 0 is taken as success, and any other value as
                            // failure.
                            if (res != 0)
                            {
                                MessageBox.Show($"Cannot update {binImage}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            else
                            {
                                MessageBox.Show($"Patch successfully applied and saved in {outputFile}", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            closeForm();
                        }
                        break;
                    case AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.SEND:
                        if (binImage == null)
                        {
                            //creation du fichier nmea  
                            
                            string NMEAFile = "";
                            // The manager fills NMEAFile by reference; a false return stops the
                            // send before a scheduler is made.
                            if (!FWCfgMgr.GenerateNMEACommandFile(ref NMEAFile, FW_Config_Manager.FWCfgManager.OUTPUT_FORMAT.CMD_FILE_KEY_MCUWS))
                            {
                                MessageBox.Show("Cannot update target", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            else
                            {
                                // The generated text is split on CR and LF with empty entries
                                // dropped, so each command line becomes one list item whatever the
                                // line ending.
                                nmea_scheduler = new Utils.NMEACmdScheduler(_device, NMEAFile.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList(), 1500, 1);
                                // The handlers are attached before Start so that no callback from
                                // the scheduler is missed.
                                nmea_scheduler.OnError += Nmea_scheduler_OnError;
                                nmea_scheduler.OnFinish += Nmea_scheduler_OnFinish;
                                nmea_scheduler.OnProgress += Nmea_scheduler_OnProgress;
                                nmea_scheduler.OnUpdate += Nmea_scheduler_OnUpdate;

                                this.Cursor = Cursors.WaitCursor;
                                // The flag is set before Start so that a CANCEL clicked during the
                                // transfer reaches cts.Cancel.
                                UpdateInProgress = true;
                                FWDMP.BTDashBoard.Enable(AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.SEND, false);
                                // The progress bar starts at 0 here and is then moved by
                                // Nmea_scheduler_OnProgress.
                                FWDMP.BTDashBoard.ShadowProgressbar(0);
                                cts = new CancellationTokenSource();
                                nmea_scheduler.Start(cts);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Tools.TSConsole.WriteLine(ex.ToString());
            }
        }

        private void Nmea_scheduler_OnUpdate(Tools.Scheduler.AbstractBackGroundWorker task, string text)
        {

        }

        /// <summary>
        /// Ends a transfer on the UI thread: it detaches every handler, clears the busy flag,
        /// restores the cursor and the SEND button, shows a message only for OK, and then closes
        /// the form.
        /// </summary>
        private void Nmea_scheduler_OnFinish(Tools.Scheduler.AbstractBackGroundWorker task, Tools.EResult.OKOC success)
        {
            MethodInvoker task_aborted = delegate ()
            {
                try
                {
                    // Detaching here ensures a finished scheduler can no longer call back into
                    // this form.
                    nmea_scheduler.OnError -= Nmea_scheduler_OnError;
                    nmea_scheduler.OnFinish -= Nmea_scheduler_OnFinish;
                    nmea_scheduler.OnProgress -= Nmea_scheduler_OnProgress;
                    nmea_scheduler.OnUpdate -= Nmea_scheduler_OnUpdate;
                    UpdateInProgress = false;

                    // The cursor is reset through ChangeCursor, which handles the thread switch
                    // itself.
                    ChangeCursor();
                    FWDMP.BTDashBoard.ShadowProgressbarDisable();
                    FWDMP.BTDashBoard.Enable(AlraLio.Layout.ButtonDashBoard.ButtonDashboardPanel.MODEL.SEND, true);
                    if (success == Tools.EResult.OKOC.OK)
                    {
                        MessageBox.Show("Target updated", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    closeForm();
                }
                catch (Exception ex)
                {

                }
            };
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(task_aborted);
                }
                else
                {
                    task_aborted.Invoke();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Shows the error text on the UI thread and then ends the transfer through the finish
        /// path.
        /// </summary>
        private void Nmea_scheduler_OnError(Tools.Scheduler.AbstractBackGroundWorker task, string errorstring, Exception ex)
        {
            MethodInvoker sch_error = delegate ()
            {
                try
                {
                    Tools.MessageBoxes.ToolMessageBoxes.Error(errorstring);
                    // Errors reuse the finish path with KO. The handlers are detached and the form
                    // closes, but without the success message.
                    Nmea_scheduler_OnFinish(task, Tools.EResult.OKOC.KO);
                }
                catch (Exception ex1)
                {

                }
            };
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(sch_error);
                }
                else
                {
                    sch_error.Invoke();
                }
            }
            catch (Exception ex2)
            {

            }
        }

        private void Nmea_scheduler_OnProgress(Tools.Scheduler.AbstractBackGroundWorker task, int step, int progress)
        {
            // The progress value from the scheduler is passed straight to the dashboard's progress
            // bar.
            FWDMP.BTDashBoard.ShadowProgressbarUpdate(progress);
        }

        /// <summary>
        /// Puts the default cursor back, which undoes the wait cursor set when SEND started, and
        /// marshals to the UI thread when needed.
        /// </summary>
        private void ChangeCursor()
        {
            MethodInvoker mi_cursor = delegate ()
            {
                try
                {
                    this.Cursor = Cursors.Default;                    
                }
                catch (Exception ex)
                {
                }
            };
            try
            {
                if (this.InvokeRequired)
                {                    
                    this.BeginInvoke(mi_cursor);
                }
                else
                {
                    mi_cursor.Invoke();
                }
            }
            catch (Exception ex)
            {

            }
        }
        
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the other fields are left to their own
            // lifetimes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormDataModelPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(663, 535);
            this.Name = "FormDataModelPreview";
            this.ShowIcon = false;
            this.Text = "FormDataModelPreview";
            this.Load += new System.EventHandler(this.FormDataModelPreview_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
