/*
 * Gives each test a new temporary working folder with a data subfolder and runs Program.Main
 * there, so the program writes its start parameters and database inside it. An Application.Idle
 * handler answers message boxes and records their text. Carpeta, Mensajes and the current
 * directory are static and shared, so the assembly disables test parallelization. EscribeDbf
 * writes dBASE III tables byte by byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zallelio.Tests
{
    // Cada prueba parte en una carpeta nueva: alli quedan los parametros de inicio y la carpeta de datos
    static class Entorno
    {
        public static string Carpeta;
        // Textos de los MessageBox que la prueba cerro, en orden
        public static List<string> Mensajes = new List<string>();

        /// <summary>
        /// Every test calls this first; it clears Mensajes and moves the current directory into the
        /// new folder, so relative paths stay within that test.
        /// </summary>
        public static string Inicia(string Rut = "76543210")
        {
            Carpeta = Path.Combine(Path.GetTempPath(), "zallelio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Carpeta);
            Directory.SetCurrentDirectory(Carpeta);
            Mensajes.Clear();
            // Removing the handler before adding it keeps one subscription on the static Idle
            // event, however often Inicia runs.
            Application.Idle -= CierraMensaje;
            Application.Idle += CierraMensaje;
            string Datos = Path.Combine(Carpeta, "datos");
            Directory.CreateDirectory(Datos);
            // Main receives the data folder and the client RUT and must return 0.
            Assert.Equal(0, Program.Main(new[] { Datos, Rut }));
            return Datos;
        }

        // Mientras MessageBox.Show espera, su caja es la forma abierta: se guarda su texto y se pulsa OK, como lo haria el usuario
        static void CierraMensaje(object Sender, EventArgs E)
        {
            foreach (Form Caja in Application.OpenForms)
            {
                // Only forms with a non-public UIAMessage property and an accept button count as
                // message boxes; other forms are skipped.
                PropertyInfo Texto = Caja.GetType().GetProperty("UIAMessage", BindingFlags.Instance | BindingFlags.NonPublic);
                if (Texto == null || Caja.AcceptButton == null) continue;
                Mensajes.Add((string)Texto.GetValue(Caja, null));
                ((Button)Caja.AcceptButton).PerformClick();
                // Only one box is answered per Idle event.
                return;
            }
        }

        // Escribe un .dbf de dBASE III: campos {nombre, tipo C/N/D/L, largo, decimales}
        public static void EscribeDbf(string Archivo, object[,] Campos, params object[][] Filas)
        {
            // The record length is one deletion-flag byte plus all field widths: widths 4, 20 and
            // 8 give 33.
            int N = Campos.GetLength(0), Largo = 1;
            for (int i = 0; i < N; i++) Largo += Convert.ToInt32(Campos[i, 2]);
            using (BinaryWriter W = new BinaryWriter(File.Create(Archivo)))
            {
                W.Write((byte)3); W.Write(new byte[] { 124, 1, 1 });
                // The header length is 32 header bytes, plus 32 per field descriptor, plus the
                // 0x0D terminator: three fields give 129.
                W.Write(Filas.Length); W.Write((short)(32 + 32 * N + 1)); W.Write((short)Largo);
                W.Write(new byte[20]);
                for (int i = 0; i < N; i++)
                {
                    byte[] Nombre = new byte[11];
                    // A name over 11 ASCII bytes makes CopyTo throw.
                    Encoding.ASCII.GetBytes(Campos[i, 0].ToString()).CopyTo(Nombre, 0);
                    W.Write(Nombre); W.Write((byte)Convert.ToChar(Campos[i, 1]));
                    W.Write(new byte[4]); W.Write((byte)Convert.ToInt32(Campos[i, 2])); W.Write((byte)Convert.ToInt32(Campos[i, 3]));
                    W.Write(new byte[14]);
                }
                W.Write((byte)0x0D);
                foreach (object[] Fila in Filas)
                {
                    W.Write((byte)' ');
                    for (int i = 0; i < N; i++)
                    {
                        int L = Convert.ToInt32(Campos[i, 2]);
                        string V;
                        char T = Convert.ToChar(Campos[i, 1]);
                        if (Fila[i] is DateTime) V = ((DateTime)Fila[i]).ToString("yyyyMMdd");
                        else if (Fila[i] is bool) V = (bool)Fila[i] ? "T" : "F";
                        else V = Convert.ToString(Fila[i], System.Globalization.CultureInfo.InvariantCulture);
                        // Numbers are right-aligned and other values left-aligned, and then cut to
                        // L characters; "GERENTE" in a 20-wide field gets 13 trailing spaces.
                        V = T == 'N' ? V.PadLeft(L) : V.PadRight(L);
                        W.Write(Encoding.GetEncoding(1252).GetBytes(V.Substring(0, L)));
                    }
                }
                W.Write((byte)0x1A);
            }
        }
    }
}
