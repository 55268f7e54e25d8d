/*
 * For each property whose code lies between Desde and Hasta, renders a receipt report to PDF and
 * mails it to the property's tenant or, when Arrendatario is false, to its owner. One DataSet
 * carries the client, balance, property, city, commune and movement tables under the names set
 * here, and only the movement table is swapped for each property. Mes and año select the period
 * for balances and movements.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Data;

namespace Zallelio
{
    class ClassCorreo
    {
        private int Mes = 0;
        public int Mes_
        {
            get { return Mes; }
            set { Mes = value; }
        }

        private int año = 0;
        public int año_
        {
            get { return año; }
            set { año = value; }
        }

        private String Desde = "";
        public String Desde_
        {
            get { return Desde; }
            set { Desde = value; }
        }
        private String Hasta = "";
        public String Hasta_
        {
            get { return Hasta; }
            set { Hasta = value; }
        }

        private bool Arrendatario = true;
        public bool Arrendatario_
        {
            get { return Arrendatario; }
            set { Arrendatario = value; }
        }
        /// <summary>
        /// Returns false if any property's mail failed or no connection was found; a later success
        /// does not reset it, and the last exception message is left in ClassParametros.Mensaje.
        /// The PDFs are written into CarpetaArchivos and remain there after sending.
        /// </summary>
        public bool Rescatar_correo(string CarpetaArchivos)
        {
            Subruti ClaseSub = new Subruti();
            bool Enviado = true;
            DataSet DsDatos = new DataSet();
            ClassClientes ClaseCli = new ClassClientes();
            DataTable DtCli = ClaseCli.RecuperaToda();
            DtCli.TableName = "Clientes";

            ClassSaArrendatarios ClassSaAr = new ClassSaArrendatarios();
            ClassSaAr.SaMes_ = Mes;
            ClassSaAr.SaAño_ = año;
            DataTable DtSaldo = ClassSaAr.Recupera_Saldo();
            DtSaldo.TableName = "SaldoArrendatarios";

            ClassMovArrendatarios ClaseMvAr = new ClassMovArrendatarios();
            ClaseMvAr.MaAño_ = año;
            ClaseMvAr.MaMes_ = Mes;
            long[] MaMontos = { 0, 0, 0 };
            DataTable DtMvAr = new DataTable();
            DtMvAr.TableName = "MovArrendatarios";


            ClassPropiedades ClasePr = new ClassPropiedades();
            DataTable DtPr;
            ClasePr.RecuperaToda(false);
            DtPr = ClasePr.DtProps_;
            DtPr.TableName = "Propiedades"; 
            ClassCiudades ClaseCud = new ClassCiudades();
            DataTable DtCiudad = ClaseCud.DevComunas("Ciudad", "");
            DataTable DtComuna = ClaseCud.DevComunas("Comuna", "");
            DtCiudad.TableName = "Ciudad";
            DtComuna.TableName = "Comuna";

            DataView DvProp = new DataView(DtPr); DvProp.Sort = "PrCodigo";

            // Codes compare as text, so with Desde "A10" and Hasta "A20" the code "A2" also
            // passes, because "A2" sorts after "A10". Quotes are doubled so the bounds stay
            // literal inside the filter expression.
            DvProp.RowFilter = "PrCodigo>='" + Desde.Replace("'", "''") + "' and PrCodigo<='" + Hasta.Replace("'", "''") + "'";
            DtPr = DvProp.ToTable();
            String BmPropied = "";
            String FiPdf = "";
            DsDatos.Tables.Add(DtPr);
            DsDatos.Tables.Add(DtCli);
            DsDatos.Tables.Add(DtCiudad);
            DsDatos.Tables.Add(DtComuna);
            DsDatos.Tables.Add(DtMvAr);
            DsDatos.Tables.Add(DtSaldo);


            ClaseCli.RecuperaDatos();
            for (int Fila = 0; Fila < DtPr.Rows.Count; Fila++)
            {
                // A DataSet refuses two tables with the same name, so the previous movement table
                // is removed before this property's table is added. On the first pass this removes
                // the empty placeholder added above.
                DsDatos.Tables.Remove(DtMvAr);
                BmPropied = DtPr.Rows[Fila]["PrCodigo"].ToString().Trim();
                ClasePr.PrCodigo_ = BmPropied;
                ClasePr.Recupera();
                ClaseMvAr.MaCodPropiedad_ = BmPropied;
                MaMontos = new Int64[3] { 0, 0, 0 };
                DtMvAr = ClaseMvAr.RecuperaPropiedMesAño();
                for (int Fm = 0; Fm < DtMvAr.Rows.Count; Fm++)
                {
                    MaMontos[0] = 0; MaMontos[1] = 0;
                    Int64.TryParse(DtMvAr.Rows[Fm]["MaHaber"].ToString(), out MaMontos[0]);
                    Int64.TryParse(DtMvAr.Rows[Fm]["MaDebe"].ToString(), out MaMontos[1]);
                    // Credit-only lines get their amount copied into MaDebe as a negative, so
                    // Haber 5000 with Debe 0 becomes Debe -5000; other lines keep their values.
                    if (MaMontos[0] > 0 && MaMontos[1] == 0)
                        DtMvAr.Rows[Fm]["MaDebe"] =( MaMontos[0] * -1);
                }
                // Named again because the table returned for this property may carry a different
                // name.
                DtMvAr.TableName = "MovArrendatarios";
                DsDatos.Tables.Add(DtMvAr);
                CRRecibos CrRecibo = new CRRecibos();
                CrRecibo.SetDataSource(DsDatos);
                // The file name includes the property code, so each property gets its own PDF.
                FiPdf = CarpetaArchivos + "\\ReciboArrendatario" + BmPropied + ".pdf";
                CrRecibo.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, FiPdf);
                CrRecibo.Close(); CrRecibo.Dispose();  // suelta el informe
                MailMessage mail = new MailMessage();
                SmtpClient SmClient = new SmtpClient();
                NetworkCredential basicCredential1 =
                new NetworkCredential();

                mail.IsBodyHtml = true;
                mail.From = new MailAddress("avisos@correo.example");
                SmClient.Credentials = new NetworkCredential("avisos@correo.example", "PASSWORD_PLACEHOLDER");
                if (string.IsNullOrEmpty(SmClient.Host))  // el servidor de la configuracion (Zallelio.exe.config) manda
                    SmClient.Host = "smtp.correo.example";
                if (Arrendatario)
                {
                    // The client lookup is keyed by the tenant's RUT; its Rs_ goes into the body
                    // and its C_CCorreo becomes the recipient.
                    ClaseCli.C_CRut = ClasePr.PrRutArrendatario_;
                    ClaseCli.RecuperaDatos();
                    mail.Body = "Señor " + ClaseCli.Rs_ + ", adjunto encontrará su cuenta de arriendo para ser cancelada.";
                    mail.Subject = "Su cuenta de arriendo esta disponible para ser cancelada";
                }
                else
                {
                    ClaseCli.C_CRut = ClasePr.PrRutPropietario_;
                    ClaseCli.RecuperaDatos();
                    mail.Body = "Señor " + ClaseCli.Rs_ + ", adjunto envìo a Ud. el detalle de la cuenta que será depositada cuando el arrendatatio cancele el arriendo";
                    mail.Subject = "Envìo de correo con el monto del arriendo a cancelar";

                }
                    

                Attachment Atad = new Attachment(FiPdf);
                mail.Attachments.Add(Atad);
                // Without a connection nothing is sent and the result turns false, even though the
                // PDF has already been written.
                if(ClaseSub.SiInternet())
                {
                    try
                    {
                        // An empty or malformed address throws here and is handled like a failed
                        // send.
                        mail.To.Add(new MailAddress(ClaseCli.C_CCorreo));
                        SmClient.Send(mail);   
                    }
                    catch(Exception ed)
                    {
                        ClassParametros.Mensaje = ed.Message;
                        Enviado = false;
                    }
                }
                else
                    Enviado = false;
                Atad.Dispose();  // suelta el pdf adjunto
                SmClient.Dispose();
            }
            return Enviado;
        }
    }
}
