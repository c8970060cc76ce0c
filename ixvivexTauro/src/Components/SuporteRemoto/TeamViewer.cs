/*
 * Starts the remote-support executable kept in the assembly folder, or offers a download dialog
 * when the file is missing. Show builds the path from Funcoes.getPathByAssembly and starts the
 * file at once if it exists. Otherwise it opens TeamViewerDownload modally and starts the file
 * only when the dialog returns OK.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace _ixvivex.Tauro.Components.SuporteRemoto
{
    public class TeamViewer
    {
        private static String TeamViewerExe = "Suporte_alriRia_pt-idc3xkd39z.exe";
        public static void Show()
        {
            var path = Funcoes.getPathByAssembly() + TeamViewerExe;

            if (File.Exists(path))
            {
                Process.Start(path);
            }
            else
            {
                var frm = new TeamViewerDownload();
                var result = frm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Process.Start(path);
                }
                else
                {
                    // The .temp path is the executable path with .exe replaced, so C:\App\X.exe
                    // becomes C:\App\X.temp. It is deleted only on Cancel, not on other non-OK
                    // results.
                    if (result == DialogResult.Cancel && File.Exists(path.Replace(".exe", ".temp")))
                    {
                        try
                        {
                            File.Delete(path.Replace(".exe", ".temp"));
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Não foi possível excluir o arquivo temporário do Suporte Remoto.", "Suporte Remoto", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                    }

                }
            }


        }
    }
}
