/*
 * Wraps a diagnosis run. The constructor logs the inputs and map options, logging a non-empty map
 * key only as "***", and builds a DiagnosisGenerator configured with them. Start later runs that
 * generator on a thread-pool task with the caller's cancellation token. Generator events are
 * relayed through progress, which is also raised with ERROR when the run throws and with ABORTED
 * when cancellation was requested.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace drarovel
{
    public class diagnosis
    {
        /// <summary>
        /// Shared by every instance; its collected information is passed to Tools.Vortex.Collect.
        /// </summary>
        private static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.DIAGNOSIS, (int)Tools.ApplicationSystem.ID.API, new Action<Tools.ApplicationSystem.Information>(Tools.Vortex.Collect));

        public delegate void Progress(Diagnosis.DiagnosisGenerator.DiagEvent diagevent);
        /// <summary>
        /// generator_progress invokes this without a null check, so a handler must be attached
        /// before Start.
        /// </summary>
        public event Progress progress;


        private Diagnosis.DiagnosisGenerator generator { get; set; }

        public List<String> SETUP_DIAG_INPUT { get; set; }
        public bool MAP { get; set; }
        public MapLibrary.MapTools.MapProvider SETUP_DIAG_MAPPROVIDER { get; set; }
        public String SETUP_DIAG_MAPKEY { get; set; }

        public List<string> LProducedFiles
        {
            get
            {
                return generator.LProducedFiles;
            }
        }

        /// <summary>
        /// A null inputfile throws at the first foreach, before the try, so the caller sees that
        /// exception. A failure inside the try is only logged and leaves generator null.
        /// </summary>
        public diagnosis(List<string> inputfile, Boolean Map = false, MapLibrary.MapTools.MapProvider Mp = MapLibrary.MapTools.MapProvider.GoogleMap,  String MapKey = "")
        {
            foreach (var file in inputfile)
                log.SetInfo(file);

            log.SetInfo("map generation : {0}", Map.ToString());
            log.SetInfo("map provider : {0}", Mp.ToString());
            // Only whether a key was given is logged, never the key itself.
            log.SetInfo("map key : {0}", String.IsNullOrEmpty(MapKey) ? "" : "***");

            try
            {
                //Folder
                SETUP_DIAG_INPUT = inputfile;
                //map options
                MAP = Map;
                SETUP_DIAG_MAPPROVIDER = Mp;
                SETUP_DIAG_MAPKEY = MapKey;


                // Created in the constructor, so LProducedFiles is readable before Start unless
                // construction failed.
                this.generator = new Diagnosis.DiagnosisGenerator(inputfile);
                this.generator.Map = this.MAP;
                this.generator.MapSource = this.SETUP_DIAG_MAPPROVIDER;
                this.generator.MapProviderKey = this.SETUP_DIAG_MAPKEY;
                this.generator.progress += generator_progress;
            }
            catch (Exception ex)
            {
                log.SetError(ex);

            }

        }


        void generator_progress(Diagnosis.DiagnosisGenerator.DiagEvent diagevent)
        {
            progress(diagevent);
        }

        /// <summary>
        /// Being async void, the caller cannot await the run; control returns at the first await
        /// and progress is the only completion signal.
        /// </summary>
        public async void Start(System.Threading.CancellationToken cancelationtoken)
        {

            await AccessTheWebAsync(cancelationtoken);

        }

        async Task AccessTheWebAsync(System.Threading.CancellationToken canceltoken)
        {
            try
            {


                await Task.Run(() =>
                {


                    // If construction failed, generator is null here, and the resulting exception
                    // is logged and reported as ERROR.
                    generator.Start(canceltoken);

                });

                

            }
            catch (Exception ex)
            {

                log.SetError(ex);
                // Copying the delegate first means a handler removed between the check and the
                // call cannot lead to a call on null.
                var handler = progress;
                if (handler != null) handler(new Diagnosis.DiagnosisGenerator.DiagEvent() { type = Diagnosis.DiagnosisGenerator.DiagnosisDashBoard.ERROR });




            }
            // Checked after the run ends either way, so a cancellation that also threw gives ERROR
            // followed by ABORTED.
            if (canceltoken.IsCancellationRequested)
            {
                progress?.Invoke(new Diagnosis.DiagnosisGenerator.DiagEvent() { type = Diagnosis.DiagnosisGenerator.DiagnosisDashBoard.ABORTED });
            }
        }
    }
}
