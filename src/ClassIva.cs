/*
 * Keeps one company and month of numbered declaration amounts in the table "Ivas". It fills those
 * amounts from the purchase, sales, fee and payroll books, derives the totals, writes them back
 * and lays them out as a two-sided form. Setting the three key properties inserts a blank row once
 * all are positive. Calcula then loads each book through RecLibro, has LlenaIva accumulate and
 * save each selected group, and ends with Totaliza, which derives and saves the totals. FormIva
 * reloads the row through Recupera and Llenaclase before building its table, and GrabaCampo edits
 * one column and recomputes. Every write calls ExisteRegistro first, which sets the shared InsUpd
 * and Were that SqlGraba and the UPDATE text depend on.
 */
using System;
using System.Data;
using System.Text;

namespace Zallelio
{
    /// <summary>
    /// An instance is bound to one DBF choice for its whole life. The key fields should be set
    /// before any load, calculation or write, because every WHERE clause and every book lookup is
    /// built from their current values.
    /// </summary>
    class ClassIva
    {
        #region Campos Privados
        private Boolean DBF;
        /// <summary>
        /// IvaEmpresa, IvaMes and IvaAño together form the record key. DevuelveWere and Werep build
        /// every filter from them, RecLibro passes them as strings to the book loaders, and
        /// CreaRegistro acts only when all three are greater than zero.
        /// </summary>
        private Int32 IvaEmpresa;
        private Int32 IvaMes;
        private Int32 IvaAño;
        /// <summary>
        /// Holds the text of TipoGrabacion.INSERT or TipoGrabacion.UPDATE as left by the latest
        /// ExisteRegistro call. Graba passes it straight to SqlGraba, so it is only reliable right
        /// after ExisteRegistro has run.
        /// </summary>
        private String InsUpd;
        #endregion

        #region Propiedades
        /// <summary>
        /// Each of the three key setters calls CreaRegistro. The blank row is inserted on the first
        /// set that leaves all three keys positive with no matching row in Ivas. Setting a key
        /// again later to another period can insert a second row for that new combination.
        /// </summary>
        public Int32 IvaEmpresa_
        {
            get { return IvaEmpresa; }
            set { IvaEmpresa = value; CreaRegistro(); }
        }

        /// <summary>
        /// Besides keying the row, the month is passed to UtmParaIva and to the book loaders, and
        /// PeriAnt steps it back one month. From month 1 PeriAnt goes to month 12 of the previous
        /// year.
        /// </summary>
        public Int32 IvaMes_
        {
            get { return IvaMes; }
            set { IvaMes = value; CreaRegistro(); }
        }

        /// <summary>
        /// Like the other key setters, this one may insert a row through CreaRegistro. The year
        /// also feeds PeriAnt, UtmParaIva and RecLibro.
        /// </summary>
        public Int32 IvaAño_
        {
            get { return IvaAño; }
            set { IvaAño = value; CreaRegistro(); }
        }

        /// <summary>
        /// IvaUtm is written only by the Registro insert and read back by Llenaclase. No
        /// calculation in this class reads it.
        /// </summary>
        public double IvaUtm_
        {
            get { return IvaUtm; }
            set { IvaUtm = value;  }
        }

        /// <summary>
        /// L0585 is reset and then counted by LlenaIva("Ventas") and shown as the count of the
        /// Exportaciones row. Any value set through this property is replaced on the next Ventas
        /// pass.
        /// </summary>
        public Int64 L0585_
        {
            get { return L0585; }
            set { L0585 = value;  }
        }

        /// <summary>
        /// L0020 accumulates export totals, and the same amount is also added to L0563 in both
        /// branches. Changing how exports accumulate therefore also changes the L0563 base and the
        /// L0062 amount that Totaliza derives from it.
        /// </summary>
        public Int64 L0020_
        {
            get { return L0020; }
            set { L0020 = value;  }
        }

        /// <summary>
        /// L0586 counts documents, not money. For boletas with an exempt part, the SQL branch adds
        /// a whole folio range: folios 11 to 20 add 10.
        /// </summary>
        public Int64 L0586_
        {
            get { return L0586; }
            set { L0586 = value;  }
        }

        /// <summary>
        /// L0142 can decrease. Credit-note rows with an exempt amount subtract it in both branches,
        /// so the field is a net figure rather than a sum of positive entries.
        /// </summary>
        public Int64 L0142_
        {
            get { return L0142; }
            set { L0142 = value;  }
        }

        /// <summary>
        /// L0731 and L0732 are never computed in this class. They reach the database through
        /// ISqlStr("Ventas") and ISqlStr("Registro"), come back through Llenaclase, and are shown
        /// on FormIva row 3.
        /// </summary>
        public Int64 L0731_
        {
            get { return L0731; }
            set { L0731 = value; }
        }

        public Int64 L0732_
        {
            get { return L0732; }
            set { L0732 = value;  }
        }

        /// <summary>
        /// L0714 and L0715 are input-only in the same way as L0731: they are saved with the Ventas
        /// and Registro lists and shown on FormIva row 4.
        /// </summary>
        public Int64 L0714_
        {
            get { return L0714; }
            set { L0714 = value;  }
        }

        public Int64 L0715_
        {
            get { return L0715; }
            set { L0715 = value;  }
        }

        /// <summary>
        /// L0515 counts and L0587 sums total minus IVA for sales documents that pass
        /// SiFacturaCompra in SQL mode, or are type 3 with VENAFEC 5 in DBF mode. The same amount
        /// is also added to L0563.
        /// </summary>
        public Int64 L0515_
        {
            get { return L0515; }
            set { L0515 = value;  }
        }

        public Int64 L0587_
        {
            get { return L0587; }
            set { L0587 = value;  }
        }

        /// <summary>
        /// L0720 is input-only. FormIva shows it on row 6 with a fixed count of zero.
        /// </summary>
        public Int64 L0720_
        {
            get { return L0720; }
            set { L0720 = value;  }
        }

        /// <summary>
        /// L0503 counts and L0502 sums the IVA of rows that pass SiFactura in SQL mode, or are type
        /// 1 or 7 in DBF mode. L0502 is the first addend of L0538 in Totaliza.
        /// </summary>
        public Int64 L0503_
        {
            get { return L0503; }
            set { L0503 = value;  }
        }

        public Int64 L0502_
        {
            get { return L0502; }
            set { L0502 = value;  }
        }

        /// <summary>
        /// L0763 and L0764 are input-only. L0764 is an addend of L0538 and appears on FormIva row
        /// 8.
        /// </summary>
        public Int64 L0763_
        {
            get { return L0763; }
            set { L0763 = value;  }
        }

        public Int64 L0764_
        {
            get { return L0764; }
            set { L0764 = value;  }
        }

        /// <summary>
        /// L0716 and L0717 are input-only. L0717 is an addend of L0538.
        /// </summary>
        public Int64 L0716_
        {
            get { return L0716; }
            set { L0716 = value;  }
        }

        public Int64 L0717_
        {
            get { return L0717; }
            set { L0717 = value;  }
        }

        /// <summary>
        /// L0110 counts boletas. When no RUT is present it adds a folio range, last minus first
        /// plus one, so 101 to 150 adds 50. When a RUT is present it adds 1 per row with a positive
        /// first folio. In DBF mode the range applies only when the electronic exempt column is
        /// nonzero.
        /// </summary>
        public Int64 L0110_
        {
            get { return L0110; }
            set { L0110 = value;  }
        }

        /// <summary>
        /// L0111 adds the Ttbol remainder (slot 5) for boletas without a RUT, or the plain IVA
        /// column for those with one. It is an addend of L0538.
        /// </summary>
        public Int64 L0111_
        {
            get { return L0111; }
            set { L0111 = value;  }
        }

        /// <summary>
        /// L0758 counts and L0759 sums the Ttbol remainder for card-paid vouchers (SiTransbank) in
        /// SQL mode. In DBF mode L0758 adds VENNUMEE and L0759 adds slot 8 of Ttbol. L0759 is an
        /// addend of L0538.
        /// </summary>
        public Int64 L0758_
        {
            get { return L0758; }
            set { L0758 = value;  }
        }

        public Int64 L0759_
        {
            get { return L0759; }
            set { L0759 = value;  }
        }

        /// <summary>
        /// L0512 counts and L0513 sums the IVA of debit notes (SiNotaDebito, or DBF type 4). L0513
        /// adds to L0538, and total minus IVA goes into L0563.
        /// </summary>
        public Int64 L0512_
        {
            get { return L0512; }
            set { L0512 = value;  }
        }

        public Int64 L0513_
        {
            get { return L0513; }
            set { L0513 = value;  }
        }

        /// <summary>
        /// L0509 counts and L0510 sums the IVA of credit notes (SiNotaCred, or DBF type 5). L0510
        /// is subtracted in L0538, and total minus IVA is subtracted from L0563.
        /// </summary>
        public Int64 L0509_
        {
            get { return L0509; }
            set { L0509 = value;  }
        }

        public Int64 L0510_
        {
            get { return L0510; }
            set { L0510 = value;  }
        }

        /// <summary>
        /// L0708 and L0709 are input-only. L0709 is subtracted in L0538.
        /// </summary>
        public Int64 L0708_
        {
            get { return L0708; }
            set { L0708 = value;  }
        }

        public Int64 L0709_
        {
            get { return L0709; }
            set { L0709 = value;  }
        }

        /// <summary>
        /// L0733 and L0734 are input-only. L0734 is subtracted in L0538.
        /// </summary>
        public Int64 L0733_
        {
            get { return L0733; }
            set { L0733 = value;  }
        }

        public Int64 L0734_
        {
            get { return L0734; }
            set { L0734 = value;  }
        }

        /// <summary>
        /// L0516 counts and L0517 sums IVA minus the reg[5] column: VENUSUA in DBF mode, Fac65Cons
        /// in SQL mode. Example: IVA 1,900 and 300 in that column add 1,600. L0517 is an addend of
        /// L0538.
        /// </summary>
        public Int64 L0516_
        {
            get { return L0516; }
            set { L0516 = value;  }
        }

        public Int64 L0517_
        {
            get { return L0517; }
            set { L0517 = value;  }
        }

        /// <summary>
        /// L0500 and L0501 are filled only by DBF rows of type 6, because the SQL branch of Ventas
        /// never touches them. L0501 is an addend of L0538.
        /// </summary>
        public Int64 L0500_
        {
            get { return L0500; }
            set { L0500 = value;  }
        }

        public Int64 L0501_
        {
            get { return L0501; }
            set { L0501 = value;  }
        }

        /// <summary>
        /// L0154, L0518 and L0713 are input-only addends of L0538, shown on FormIva rows 18 to 20
        /// with no count.
        /// </summary>
        public Int64 L0154_
        {
            get { return L0154; }
            set { L0154 = value;  }
        }

        public Int64 L0518_
        {
            get { return L0518; }
            set { L0518 = value;  }
        }

        public Int64 L0713_
        {
            get { return L0713; }
            set { L0713 = value;  }
        }

        public Int64 L0738_
        {
            get { return L0738; }
            set { L0738 = value;  }
        }

        public Int64 L0739_
        {
            get { return L0739; }
            set { L0739 = value;  }
        }

        public Int64 L0740_
        {
            get { return L0740; }
            set { L0740 = value;  }
        }

        /// <summary>
        /// L0741 is an input-only addend of L0538 and is shown as FormIva row 21.
        /// </summary>
        public Int64 L0741_
        {
            get { return L0741; }
            set { L0741 = value;  }
        }

        /// <summary>
        /// L0538 is derived. Totaliza overwrites it from the sales-side fields, so a value set here
        /// lasts only until the next Totaliza.
        /// </summary>
        public Int64 L0538_
        {
            get { return L0538; }
            set { L0538 = value;  }
        }

        /// <summary>
        /// L0511 and L0514 split the IVA of electronic purchase documents by the reg[1] flag. L0514
        /// takes LCOAFEC 2 in DBF mode or FacSerecho 1 in SQL mode, and L0511 takes the rest. Both
        /// are multiplied by the row sign, so credit notes reduce them.
        /// </summary>
        public Int64 L0511_
        {
            get { return L0511; }
            set { L0511 = value;  }
        }

        public Int64 L0514_
        {
            get { return L0514; }
            set { L0514 = value;  }
        }

        /// <summary>
        /// L0564 counts and L0521 sums the signed total minus IVA of purchase rows carrying that
        /// same reg[1] flag. DBF rows of types 7 and 8 are excluded.
        /// </summary>
        public Int64 L0564_
        {
            get { return L0564; }
            set { L0564 = value;  }
        }

        public Int64 L0521_
        {
            get { return L0521; }
            set { L0521 = value;  }
        }

        /// <summary>
        /// L0566 and L0560 change only in DBF mode, for types 7 or 8 with LCOAFEC 3. The SQL branch
        /// resets them and leaves them at zero.
        /// </summary>
        public Int64 L0566_
        {
            get { return L0566; }
            set { L0566 = value;  }
        }

        public Int64 L0560_
        {
            get { return L0560; }
            set { L0560 = value;  }
        }

        /// <summary>
        /// L0584 counts rows with a nonzero exempt amount, and L0562 adds that amount times the row
        /// sign. In DBF mode only LCOAFEC 3 or 4 qualifies, and type 8 is excluded.
        /// </summary>
        public Int64 L0584_
        {
            get { return L0584; }
            set { L0584 = value;  }
        }

        public Int64 L0562_
        {
            get { return L0562; }
            set { L0562 = value;  }
        }

        /// <summary>
        /// L0519 counts and L0520 sums plain purchase IVA that is not flagged as supermarket, fixed
        /// asset or the reg[1] case. L0520 is the first addend of L0537.
        /// </summary>
        public Int64 L0519_
        {
            get { return L0519; }
            set { L0519 = value;  }
        }

        public Int64 L0520_
        {
            get { return L0520; }
            set { L0520 = value;  }
        }

        /// <summary>
        /// L0761 counts and L0762 sums the IVA of rows marked as supermarket purchases: LCOSUP 2 in
        /// DBF mode, FacSuperm 1 in SQL mode. L0762 is an addend of L0537.
        /// </summary>
        public Int64 L0761_
        {
            get { return L0761; }
            set { L0761 = value;  }
        }

        public Int64 L0762_
        {
            get { return L0762; }
            set { L0762 = value;  }
        }

        /// <summary>
        /// L0765 and L0766 are input-only. They are saved with the Compras list, and L0766 is an
        /// addend of L0537.
        /// </summary>
        public Int64 L0765_
        {
            get { return L0765; }
            set { L0765 = value; }
        }

        public Int64 L0766_
        {
            get { return L0766; }
            set { L0766 = value; }
        }

        /// <summary>
        /// L0524 counts and L0525 sums the IVA of fixed-asset rows. SQL mode takes FacActFijo 1,
        /// excluding credit notes and type 914. DBF mode takes types up to 2 or 9 with LCOAFEC 6.
        /// L0525 is an addend of L0537.
        /// </summary>
        public Int64 L0524_
        {
            get { return L0524; }
            set { L0524 = value;  }
        }

        public Int64 L0525_
        {
            get { return L0525; }
            set { L0525 = value;  }
        }

        /// <summary>
        /// L0527 counts and L0528 sums purchase credit-note IVA without a sign. The subtraction
        /// happens only in Totaliza, where L0528 is taken away from L0537.
        /// </summary>
        public Int64 L0527_
        {
            get { return L0527; }
            set { L0527 = value;  }
        }

        public Int64 L0528_
        {
            get { return L0528; }
            set { L0528 = value;  }
        }

        /// <summary>
        /// L0531 counts and L0532 sums purchase debit-note IVA. L0532 is an addend of L0537.
        /// </summary>
        public Int64 L0531_
        {
            get { return L0531; }
            set { L0531 = value;  }
        }

        public Int64 L0532_
        {
            get { return L0532; }
            set { L0532 = value;  }
        }

        /// <summary>
        /// L0534 counts and L0535 sums the IVA of type 914 rows without the fixed-asset flag in SQL
        /// mode, or of type 7 rows in DBF mode.
        /// </summary>
        public Int64 L0534_
        {
            get { return L0534; }
            set { L0534 = value;  }
        }

        public Int64 L0535_
        {
            get { return L0535; }
            set { L0535 = value;  }
        }

        /// <summary>
        /// L0536 counts and L0553 sums the IVA of type 914 rows with the fixed-asset flag in SQL
        /// mode, or of type 8 rows in DBF mode. L0553 is an addend of L0537.
        /// </summary>
        public Int64 L0536_
        {
            get { return L0536; }
            set { L0536 = value;  }
        }

        public Int64 L0553_
        {
            get { return L0553; }
            set { L0553 = value;  }
        }

        /// <summary>
        /// L0504 is assigned only by LlenaIva("Remanente"), which zeroes it first, so a missing or
        /// zero prior balance leaves 0. It is saved as part of the Compras and Registro column
        /// lists and is an addend of L0537.
        /// </summary>
        public Int64 L0504_
        {
            get { return L0504; }
            set { L0504 = value;  }
        }

        /// <summary>
        /// L0593, L0594, L0592, L0539 and L0718 are input-only amounts that Totaliza subtracts when
        /// forming L0537.
        /// </summary>
        public Int64 L0593_
        {
            get { return L0593; }
            set { L0593 = value;  }
        }

        public Int64 L0594_
        {
            get { return L0594; }
            set { L0594 = value;  }
        }

        public Int64 L0592_
        {
            get { return L0592; }
            set { L0592 = value;  }
        }

        public Int64 L0539_
        {
            get { return L0539; }
            set { L0539 = value;  }
        }

        public Int64 L0718_
        {
            get { return L0718; }
            set { L0718 = value;  }
        }

        /// <summary>
        /// L0164 is an input-only addend of L0537.
        /// </summary>
        public Int64 L0164_
        {
            get { return L0164; }
            set { L0164 = value;  }
        }

        /// <summary>
        /// L0730 and L0729 are input-only counts shown beside L0127 and L0544 on FormIva rows 42
        /// and 43.
        /// </summary>
        public Int64 L0730_
        {
            get { return L0730; }
            set { L0730 = value;  }
        }

        /// <summary>
        /// L0742 is filled only in SQL mode, with FacPetr times the row sign for rows not flagged
        /// FacDieselTra. After each such row L0127 is set equal to it.
        /// </summary>
        public Int64 L0742_
        {
            get { return L0742; }
            set { L0742 = value;  }
        }

        public Int64 L0743_
        {
            get { return L0743; }
            set { L0743 = value;  }
        }

        /// <summary>
        /// In DBF mode L0127 accumulates LCOPETR times the sign for LCOAFEC 4. In SQL mode it is
        /// overwritten with the running L0742. Either way it is an addend of L0537.
        /// </summary>
        public Int64 L0127_
        {
            get { return L0127; }
            set { L0127 = value;  }
        }

        public Int64 L0729_
        {
            get { return L0729; }
            set { L0729 = value;  }
        }

        public Int64 L0744_
        {
            get { return L0744; }
            set { L0744 = value;  }
        }

        public Int64 L0745_
        {
            get { return L0745; }
            set { L0745 = value;  }
        }

        /// <summary>
        /// L0544 adds FacPetr times the row sign for SQL rows flagged FacDieselTra 1. It is an
        /// addend of L0537.
        /// </summary>
        public Int64 L0544_
        {
            get { return L0544; }
            set { L0544 = value;  }
        }

        /// <summary>
        /// L0523, L0712 and L0757 are input-only addends of L0537.
        /// </summary>
        public Int64 L0523_
        {
            get { return L0523; }
            set { L0523 = value;  }
        }

        public Int64 L0712_
        {
            get { return L0712; }
            set { L0712 = value;  }
        }

        public Int64 L0757_
        {
            get { return L0757; }
            set { L0757 = value;  }
        }

        /// <summary>
        /// L0537 is derived. Totaliza recomputes it from the purchase-side fields, so a value set
        /// here is replaced by the next Totaliza.
        /// </summary>
        public Int64 L0537_
        {
            get { return L0537; }
            set { L0537 = value;  }
        }

        /// <summary>
        /// L0077 is set by Totaliza to credits minus debits when credits are at least as large,
        /// otherwise 0. In SQL mode RecuperaRemanente reads this column from the previous month's
        /// row, so it becomes the next month's L0504 after conversion.
        /// </summary>
        public Int64 L0077_
        {
            get { return L0077; }
            set { L0077 = value;  }
        }

        public double L1077_
        {
            get { return L1077; }
            set { L1077 = value;  }
        }

        /// <summary>
        /// L0089 is debits minus credits when debits are larger, otherwise 0. It opens the L0595
        /// sum and caps how much of L0543 Totaliza moves into L0598.
        /// </summary>
        public Int64 L0089_
        {
            get { return L0089; }
            set { L0089 = value;  }
        }

        /// <summary>
        /// L0760, L0050, L0153, L0054, L0056, L0588 and L0589 are input-only addends of L0595.
        /// </summary>
        public Int64 L0760_
        {
            get { return L0760; }
            set { L0760 = value;  }
        }

        public Int64 L0050_
        {
            get { return L0050; }
            set { L0050 = value;  }
        }

        /// <summary>
        /// L0048 is replaced by LlenaIva("Sueldos") with the sum of the payroll detail column, and
        /// ISqlStr("Sueldos") saves it as the only column. It is an addend of L0595.
        /// </summary>
        public Int64 L0048_
        {
            get { return L0048; }
            set { L0048 = value;  }
        }

        /// <summary>
        /// L0151 is replaced by LlenaIva("Honorarios") with the sum of the per-row retention
        /// column, and ISqlStr("Honorarios") saves it as the only column. It is an addend of L0595.
        /// </summary>
        public Int64 L0151_
        {
            get { return L0151; }
            set { L0151 = value;  }
        }

        public Int64 L0153_
        {
            get { return L0153; }
            set { L0153 = value;  }
        }

        public Int64 L0054_
        {
            get { return L0054; }
            set { L0054 = value;  }
        }

        public Int64 L0056_
        {
            get { return L0056; }
            set { L0056 = value;  }
        }

        public Int64 L0588_
        {
            get { return L0588; }
            set { L0588 = value;  }
        }

        public Int64 L0589_
        {
            get { return L0589; }
            set { L0589 = value;  }
        }

    

        /// <summary>
        /// L0750 is the only text field. It starts as a single space, is copied from the row
        /// without parsing, and is written only by the Registro insert.
        /// </summary>
        public string L0750_
        {
            get { return L0750; }
            set { L0750 = value;  }
        }

        public Int64 L0030_
        {
            get { return L0030; }
            set { L0030 = value;  }
        }

        /// <summary>
        /// L0563 is the base for L0062. Ventas adds to it from most document branches, and credit
        /// notes subtract. Example: an SQL invoice with total 11,900, IVA 1,900 and Fac65Cons 300
        /// adds 10,300.
        /// </summary>
        public Int64 L0563_
        {
            get { return L0563; }
            set { L0563 = value;  }
        }

        /// <summary>
        /// L0115 is a percentage. The constructor and every LlenaIva call read it from the client
        /// company's EmPpm_, but Recupera overwrites it with the stored column, so Totaliza uses
        /// whichever was loaded last.
        /// </summary>
        public double L0115_
        {
            get { return L0115; }
            set { L0115 = value;  }
        }

        public Int64 L0068_
        {
            get { return L0068; }
            set { L0068 = value;  }
        }

        /// <summary>
        /// L0062 is derived by Totaliza as L0563 times L0115 over 100, converted to Int64. Example:
        /// 2,000,000 at 1.5 gives 30,000. It is an addend of L0595.
        /// </summary>
        public Int64 L0062_
        {
            get { return L0062; }
            set { L0062 = value;  }
        }

        public Int64 L0565_
        {
            get { return L0565; }
            set { L0565 = value;  }
        }

        /// <summary>
        /// L0120 is the count column of FormIva row 59. L0123 is its amount column and an addend of
        /// L0595.
        /// </summary>
        public Int64 L0120_
        {
            get { return L0120; }
            set { L0120 = value;  }
        }

        /// <summary>
        /// L0542 is formatted into the label of FormIva row 59 with two decimals. Because it is an
        /// Int64, a value of 3 shows as 3.00 in the current culture.
        /// </summary>
        public Int64 L0542_
        {
            get { return L0542; }
            set { L0542 = value;  }
        }

        public Int64 L0122_
        {
            get { return L0122; }
            set { L0122 = value;  }
        }

        public Int64 L0123_
        {
            get { return L0123; }
            set { L0123 = value;  }
        }

        public Int64 L0700_
        {
            get { return L0700; }
            set { L0700 = value;  }
        }

        public Int64 L0701_
        {
            get { return L0701; }
            set { L0701 = value;  }
        }

        /// <summary>
        /// L0702 is formatted into the label of row 60. L0701 is that row's count, and L0703 is its
        /// amount and an addend of L0595.
        /// </summary>
        public Int64 L0702_
        {
            get { return L0702; }
            set { L0702 = value;  }
        }

        public Int64 L0711_
        {
            get { return L0711; }
            set { L0711 = value;  }
        }

        public Int64 L0703_
        {
            get { return L0703; }
            set { L0703 = value;  }
        }

        /// <summary>
        /// L0066, L0152 and L0070 are input-only addends of L0595, shown on rows 61, 63 and 64.
        /// </summary>
        public Int64 L0066_
        {
            get { return L0066; }
            set { L0066 = value;  }
        }

        public Int64 L0152_
        {
            get { return L0152; }
            set { L0152 = value;  }
        }

        public Int64 L0070_
        {
            get { return L0070; }
            set { L0070 = value;  }
        }

        /// <summary>
        /// L0595 is derived by Totaliza as the sum of L0089, the retention fields and the PPM
        /// amounts. It is added to L0091.
        /// </summary>
        public Int64 L0595_
        {
            get { return L0595; }
            set { L0595 = value;  }
        }

        /// <summary>
        /// L0091 is derived. It is L0547 plus L0595 when L0547 is positive, otherwise just L0595.
        /// </summary>
        public Int64 L0091_
        {
            get { return L0091; }
            set { L0091 = value;  }
        }

        public Int64 L0092_
        {
            get { return L0092; }
            set { L0092 = value;  }
        }

        public Int64 L0093_
        {
            get { return L0093; }
            set { L0093 = value;  }
        }

        public Int64 L0094_
        {
            get { return L0094; }
            set { L0094 = value;  }
        }

        /// <summary>
        /// L0529 and L0530 are input-only. Totaliza turns their difference into L0409.
        /// </summary>
        public Int64 L0529_
        {
            get { return L0529; }
            set { L0529 = value;  }
        }

        public Int64 L0530_
        {
            get { return L0530; }
            set { L0530 = value;  }
        }

        /// <summary>
        /// L0409 is L0529 minus L0530 when the first is larger, otherwise 0. Example: 900 and 400
        /// give 500, while 400 and 900 give 0. It is an addend of L0547.
        /// </summary>
        public Int64 L0409_
        {
            get { return L0409; }
            set { L0409 = value;  }
        }

        /// <summary>
        /// L0522 appears only on FormIva row 70. L0526 is shown on row 71 and is also an addend of
        /// L0547.
        /// </summary>
        public Int64 L0522_
        {
            get { return L0522; }
            set { L0522 = value;  }
        }

        public Int64 L0526_
        {
            get { return L0526; }
            set { L0526 = value;  }
        }

        /// <summary>
        /// L0113, L0028, L0548, L0540 and L0541 are input-only. Totaliza combines them as L0113 −
        /// L0028 − L0548 − L0540 + L0541 to set L0550 or L0549.
        /// </summary>
        public Int64 L0113_
        {
            get { return L0113; }
            set { L0113 = value;  }
        }

        public Int64 L0028_
        {
            get { return L0028; }
            set { L0028 = value;  }
        }

        public Int64 L0548_
        {
            get { return L0548; }
            set { L0548 = value;  }
        }

        public Int64 L0540_
        {
            get { return L0540; }
            set { L0540 = value;  }
        }

        public Int64 L0541_
        {
            get { return L0541; }
            set { L0541 = value;  }
        }

        /// <summary>
        /// L0549 and L0550 are derived and at most one of them is nonzero. A combined value of 500
        /// gives L0550 = 500, and −100 gives L0549 = 100. L0550 feeds L0547.
        /// </summary>
        public Int64 L0549_
        {
            get { return L0549; }
            set { L0549 = value;  }
        }

        public Int64 L0550_
        {
            get { return L0550; }
            set { L0550 = value;  }
        }

        /// <summary>
        /// L0577, L0032, L0150, L0146 and L0752 take the five additional-tax columns of sales
        /// invoices in column order. They are the positive addends of L0602.
        /// </summary>
        public Int64 L0577_
        {
            get { return L0577; }
            set { L0577 = value;  }
        }

        public Int64 L0032_
        {
            get { return L0032; }
            set { L0032 = value;  }
        }

        public Int64 L0150_
        {
            get { return L0150; }
            set { L0150 = value;  }
        }

        public Int64 L0146_
        {
            get { return L0146; }
            set { L0146 = value;  }
        }

        public Int64 L0752_
        {
            get { return L0752; }
            set { L0752 = value;  }
        }

        /// <summary>
        /// L0545 takes the summed additional taxes of sales debit notes and is added in L0602.
        /// L0546 takes those of sales credit notes and is subtracted in L0602.
        /// </summary>
        public Int64 L0545_
        {
            get { return L0545; }
            set { L0545 = value;  }
        }

        public Int64 L0546_
        {
            get { return L0546; }
            set { L0546 = value;  }
        }

        /// <summary>
        /// L0710 is an input-only subtraction in L0602.
        /// </summary>
        public Int64 L0710_
        {
            get { return L0710; }
            set { L0710 = value;  }
        }

        /// <summary>
        /// L0602 is derived by Totaliza and compared with L0603 to set L0506 or L0507.
        /// </summary>
        public Int64 L0602_
        {
            get { return L0602; }
            set { L0602 = value;  }
        }

        /// <summary>
        /// L0575, L0574, L0580, L0582 and L0753 take the five additional-tax columns of purchase
        /// invoices. FormIva shows them in the count column of rows 87 to 91, and they are not
        /// terms of L0603.
        /// </summary>
        public Int64 L0575_
        {
            get { return L0575; }
            set { L0575 = value;  }
        }

        /// <summary>
        /// L0576, L0033, L0149, L0085 and L0754 are input-only. They are the positive terms of
        /// L0603 and the amount column of rows 87 to 91.
        /// </summary>
        public Int64 L0576_
        {
            get { return L0576; }
            set { L0576 = value;  }
        }

        public Int64 L0574_
        {
            get { return L0574; }
            set { L0574 = value;  }
        }

        public Int64 L0033_
        {
            get { return L0033; }
            set { L0033 = value;  }
        }

        public Int64 L0580_
        {
            get { return L0580; }
            set { L0580 = value;  }
        }

        public Int64 L0149_
        {
            get { return L0149; }
            set { L0149 = value;  }
        }

        public Int64 L0582_
        {
            get { return L0582; }
            set { L0582 = value;  }
        }

        public Int64 L0085_
        {
            get { return L0085; }
            set { L0085 = value;  }
        }

        public Int64 L0753_
        {
            get { return L0753; }
            set { L0753 = value;  }
        }

        public Int64 L0754_
        {
            get { return L0754; }
            set { L0754 = value;  }
        }

        /// <summary>
        /// L0551 sums the additional taxes of purchase debit notes and is added in L0603. L0559
        /// sums those of purchase credit notes and is subtracted there.
        /// </summary>
        public Int64 L0551_
        {
            get { return L0551; }
            set { L0551 = value;  }
        }

        public Int64 L0559_
        {
            get { return L0559; }
            set { L0559 = value;  }
        }

        /// <summary>
        /// L0508 and L0552 add to L0603, and L0533 subtracts from it. L0552 is also added directly
        /// into L0547.
        /// </summary>
        public Int64 L0508_
        {
            get { return L0508; }
            set { L0508 = value;  }
        }

        public Int64 L0533_
        {
            get { return L0533; }
            set { L0533 = value;  }
        }

        public Int64 L0552_
        {
            get { return L0552; }
            set { L0552 = value;  }
        }

        /// <summary>
        /// L0603 is derived by Totaliza from the credit-side additional-tax fields.
        /// </summary>
        public Int64 L0603_
        {
            get { return L0603; }
            set { L0603 = value;  }
        }

        /// <summary>
        /// L0506 and L0507 are derived. L0506 is L0602 − L0603 when positive and feeds L0547;
        /// otherwise L0507 holds L0603 − L0602.
        /// </summary>
        public Int64 L0507_
        {
            get { return L0507; }
            set { L0507 = value;  }
        }

        public Int64 L0506_
        {
            get { return L0506; }
            set { L0506 = value;  }
        }

        /// <summary>
        /// L0556 accumulates the signed LCOIVAA of DBF type 5 rows or the signed FacHarina of SQL
        /// rows. Example: one DBF type 5 row with 1,000 lowers it by 1,000. It starts the L0543
        /// sum.
        /// </summary>
        public Int64 L0556_
        {
            get { return L0556; }
            set { L0556 = value;  }
        }

        /// <summary>
        /// L0557 and L0558 are input-only. L0557 is added to and L0558 subtracted from L0543.
        /// </summary>
        public Int64 L0557_
        {
            get { return L0557; }
            set { L0557 = value;  }
        }

        public Int64 L0558_
        {
            get { return L0558; }
            set { L0558 = value;  }
        }

        /// <summary>
        /// L0543 is derived as L0556 + L0557 − L0558. Only a positive result is split between L0598
        /// and L0573.
        /// </summary>
        public Int64 L0543_
        {
            get { return L0543; }
            set { L0543 = value;  }
        }

        public Int64 L0573_
        {
            get { return L0573; }
            set { L0573 = value;  }
        }

        public Int64 L0598_
        {
            get { return L0598; }
            set { L0598 = value;  }
        }

        /// <summary>
        /// L0039 and L0554 collect retained IVA. In DBF mode type 9 rows go to L0039 when LCOAFEC
        /// is 1 or 6 and to L0554 otherwise. In SQL mode FacIvaRet goes to L0039 and/or L0554 by
        /// the two retention flags. Both are terms of L0596.
        /// </summary>
        public Int64 L0039_
        {
            get { return L0039; }
            set { L0039 = value;  }
        }

        public Int64 L0554_
        {
            get { return L0554; }
            set { L0554 = value;  }
        }

        /// <summary>
        /// L0736, L0597 and L0555 are input-only. Only L0736 is subtracted in L0596.
        /// </summary>
        public Int64 L0736_
        {
            get { return L0736; }
            set { L0736 = value;  }
        }

        public Int64 L0597_
        {
            get { return L0597; }
            set { L0597 = value;  }
        }

        public Int64 L0555_
        {
            get { return L0555; }
            set { L0555 = value;  }
        }

        /// <summary>
        /// L0596 is derived as L0039 + L0554 − L0736 + L0597 + L0555. It is added into L0547.
        /// </summary>
        public Int64 L0596_
        {
            get { return L0596; }
            set { L0596 = value;  }
        }

        /// <summary>
        /// L0725 and L0737 are input-only terms of L0727.
        /// </summary>
        public Int64 L0725_
        {
            get { return L0725; }
            set { L0725 = value;  }
        }

        public Int64 L0737_
        {
            get { return L0737; }
            set { L0737 = value;  }
        }

        /// <summary>
        /// L0727, L0706, L0570, L0571 and L0590 are derived pair sums. Totaliza subtracts them in
        /// L0547, and when L0547 is not positive they cap the carry-forward amounts L0728 through
        /// L0591.
        /// </summary>
        public Int64 L0727_
        {
            get { return L0727; }
            set { L0727 = value;  }
        }

        public Int64 L0704_
        {
            get { return L0704; }
            set { L0704 = value;  }
        }

        public Int64 L0705_
        {
            get { return L0705; }
            set { L0705 = value;  }
        }

        public Int64 L0706_
        {
            get { return L0706; }
            set { L0706 = value;  }
        }

        public Int64 L0160_
        {
            get { return L0160; }
            set { L0160 = value;  }
        }

        public Int64 L0161_
        {
            get { return L0161; }
            set { L0161 = value;  }
        }

        public Int64 L0570_
        {
            get { return L0570; }
            set { L0570 = value;  }
        }

        /// <summary>
        /// L0126 is both a Ventas accumulator (signed VENUSUA or Fac65Cons) and a term of L0571. A
        /// Ventas pass therefore changes the L0571 credit and L0547.
        /// </summary>
        public Int64 L0126_
        {
            get { return L0126; }
            set { L0126 = value;  }
        }

        public Int64 L0128_
        {
            get { return L0128; }
            set { L0128 = value;  }
        }

        public Int64 L0571_
        {
            get { return L0571; }
            set { L0571 = value;  }
        }

        public Int64 L0572_
        {
            get { return L0572; }
            set { L0572 = value;  }
        }

        public Int64 L0568_
        {
            get { return L0568; }
            set { L0568 = value;  }
        }

        public Int64 L0590_
        {
            get { return L0590; }
            set { L0590 = value;  }
        }

        /// <summary>
        /// L0547 is derived and decides the outcome of Totaliza. A positive value is added to L0595
        /// to give L0091, and a zero or negative value is spread over L0728..L0591.
        /// </summary>
        public Int64 L0547_
        {
            get { return L0547; }
            set { L0547 = value;  }
        }

        /// <summary>
        /// L0728, L0707, L0073, L0130 and L0591 are derived. They are 0 when L0547 is positive;
        /// otherwise each takes a capped share of −L0547 in that order.
        /// </summary>
        public Int64 L0728_
        {
            get { return L0728; }
            set { L0728 = value;  }
        }

        public Int64 L0707_
        {
            get { return L0707; }
            set { L0707 = value;  }
        }

        public Int64 L0073_
        {
            get { return L0073; }
            set { L0073 = value;  }
        }

        public Int64 L0130_
        {
            get { return L0130; }
            set { L0130 = value;  }
        }

        public Int64 L0591_
        {
            get { return L0591; }
            set { L0591 = value;  }
        }

   
        /// <summary>
        /// Replacing the table here does not refill the numeric fields. Only Recupera reloads Dts
        /// and then runs Llenaclase.
        /// </summary>
        public DataTable Dts_
        {
            get { return Dts; }
            set { Dts = value;  }
        }
        #endregion
        
        #region Campos privados
    
        /// <summary>
        /// Every amount starts at zero. Fields that no selected book and no Recupera call touch
        /// keep that zero, and Totaliza uses it as is.
        /// </summary>
        private Double IvaUtm = 0;
        private Int64 L0585=0;
        private Int64 L0020=0;
        private Int64 L0586=0;
        private Int64 L0142=0;
        private Int64 L0731=0;
        private Int64 L0732=0;
        private Int64 L0714=0;
        private Int64 L0715=0;
        private Int64 L0515=0;
        private Int64 L0587=0;
        private Int64 L0720=0;
        private Int64 L0503=0;
        private Int64 L0502=0;
        private Int64 L0763=0;
        private Int64 L0764=0;
        private Int64 L0716=0;
        private Int64 L0717=0;
        private Int64 L0110=0;
        private Int64 L0111=0;
        private Int64 L0758=0;
        private Int64 L0759=0;
        private Int64 L0512=0;
        private Int64 L0513=0;
        private Int64 L0509=0;
        private Int64 L0510=0;
        private Int64 L0708=0;
        private Int64 L0709=0;
        private Int64 L0733=0;
        private Int64 L0734=0;
        private Int64 L0516=0;
        private Int64 L0517=0;
        private Int64 L0500=0;
        private Int64 L0501=0;
        private Int64 L0154=0;
        private Int64 L0518=0;
        private Int64 L0713=0;
        private Int64 L0738=0;
        private Int64 L0739=0;
        private Int64 L0740=0;
        private Int64 L0741=0;
        private Int64 L0538=0;
        private Int64 L0511=0;
        private Int64 L0514=0;
        private Int64 L0564=0;
        private Int64 L0521=0;
        private Int64 L0566=0;
        private Int64 L0560=0;
        private Int64 L0584=0;
        private Int64 L0562=0;
        private Int64 L0519=0;
        private Int64 L0520=0;
        private Int64 L0761=0;
        private Int64 L0762=0;
        private Int64 L0765=0;
        private Int64 L0766=0;
        private Int64 L0524=0;
        private Int64 L0525=0;
        private Int64 L0527=0;
        private Int64 L0528=0;
        private Int64 L0531=0;
        private Int64 L0532=0;
        private Int64 L0534=0;
        private Int64 L0535=0;
        private Int64 L0536=0;
        private Int64 L0553=0;
        private Int64 L0504=0;
        private Int64 L0593=0;
        private Int64 L0594=0;
        private Int64 L0592=0;
        private Int64 L0539=0;
        private Int64 L0718=0;
        private Int64 L0164=0;
        private Int64 L0730=0;
        private Int64 L0742=0;
        private Int64 L0743=0;
        private Int64 L0127=0;
        private Int64 L0729=0;
        private Int64 L0744=0;
        private Int64 L0745=0;
        private Int64 L0544=0;
        private Int64 L0523=0;
        private Int64 L0712=0;
        private Int64 L0757=0;
        private Int64 L0537=0;
        private Int64 L0077=0;
        private double L1077 = 0;
        private Int64 L0089=0;
        private Int64 L0760=0;
        private Int64 L0050=0;
        private string L0750 = " ";
        private Int64 L0048=0;
        private Int64 L0151=0;
        private Int64 L0153=0;
        private Int64 L0054=0;
        private Int64 L0056=0;
        private Int64 L0588=0;
        private Int64 L0589=0;
        private Int64 L0030=0;
        private Int64 L0563=0;
        private double L0115=0;
        private Int64 L0068=0;
        private Int64 L0062=0;
        private Int64 L0565=0;
        private Int64 L0120=0;
        private Int64 L0542=0;
        private Int64 L0122=0;
        private Int64 L0123=0;
        private Int64 L0700=0;
        private Int64 L0701=0;
        private Int64 L0702=0;
        private Int64 L0711=0;
        private Int64 L0703=0;
        private Int64 L0066=0;
        private Int64 L0152=0;
        private Int64 L0070=0;
        private Int64 L0595=0;
        private Int64 L0091=0;
        private Int64 L0092=0;
        private Int64 L0093=0;
        private Int64 L0094=0;
        private Int64 L0529=0;
        private Int64 L0530=0;
        private Int64 L0409=0;
        private Int64 L0522=0;
        private Int64 L0526=0;
        private Int64 L0113=0;
        private Int64 L0028=0;
        private Int64 L0548=0;
        private Int64 L0540=0;
        private Int64 L0541=0;
        private Int64 L0549=0;
        private Int64 L0550=0;
        private Int64 L0577=0;
        private Int64 L0032=0;
        private Int64 L0150=0;
        private Int64 L0146=0;
        private Int64 L0752=0;
        private Int64 L0545=0;
        private Int64 L0546=0;
        private Int64 L0710=0;
        private Int64 L0602=0;
        private Int64 L0575=0;
        private Int64 L0576=0;
        private Int64 L0574=0;
        private Int64 L0033=0;
        private Int64 L0580=0;
        private Int64 L0149=0;
        private Int64 L0582=0;
        private Int64 L0085=0;
        private Int64 L0753=0;
        private Int64 L0754=0;
        private Int64 L0551=0;
        private Int64 L0559=0;
        private Int64 L0508=0;
        private Int64 L0533=0;
        private Int64 L0552=0;
        private Int64 L0603=0;
        private Int64 L0507=0;
        private Int64 L0506=0;
        private Int64 L0556=0;
        private Int64 L0557=0;
        private Int64 L0558=0;
        private Int64 L0543=0;
        private Int64 L0573=0;
        private Int64 L0598=0;
        private Int64 L0039=0;
        private Int64 L0554=0;
        private Int64 L0736=0;
        private Int64 L0597=0;
        private Int64 L0555=0;
        private Int64 L0596=0;
        private Int64 L0725=0;
        private Int64 L0737=0;
        private Int64 L0727=0;
        private Int64 L0704=0;
        private Int64 L0705=0;
        private Int64 L0706=0;
        private Int64 L0160=0;
        private Int64 L0161=0;
        private Int64 L0570=0;
        private Int64 L0126=0;
        private Int64 L0128=0;
        private Int64 L0571=0;
        private Int64 L0572=0;
        private Int64 L0568=0;
        private Int64 L0590=0;
        private Int64 L0547=0;
        private Int64 L0728=0;
        private Int64 L0707=0;
        private Int64 L0073=0;
        private Int64 L0130=0;
        private Int64 L0591=0;
        #endregion

      
        #region Campos Privados
        /// <summary>
        /// Every SQL statement this class builds names this table, including counts, inserts,
        /// updates and deletes.
        /// </summary>
        private string Tabla = "Ivas";
        /// <summary>
        /// Holds " WHERE ..." after ExisteRegistro finds the row, "" after it does not, or " where
        /// ..." after Werep. GrabaCampo appends it to its UPDATE text, so ExisteRegistro must run
        /// first.
        /// </summary>
        private string Were = "";
        /// <summary>
        /// The result of the last Recupera. Llenaclase reads only its first row.
        /// </summary>
        private DataTable Dts = new DataTable();
        #endregion

     
        /// <summary>
        /// The PPM rate is loaded here so that FormIva and Totaliza have a value even before any
        /// book is processed.
        /// </summary>
        public ClassIva(Boolean Dbf)
        {
            DBF = Dbf;
            // The company is looked up by ClassParametros.RutCliente, not by IvaEmpresa, so the
            // rate comes from the configured client whatever key is set later.
            ClassEmpresas lEmpresa = new ClassEmpresas();
            lEmpresa.EmRut_ = ClassParametros.RutCliente;
            if (DBF ) { lEmpresa.RecuperaDatosDbf(); }
            else { lEmpresa.RecuperaDatos(); }
            
            L0115 = lEmpresa.EmPpm_;
        }
        /// <summary>
        /// Adjusts each month's stored L0062 of one year by the factors in the CORMONET December
        /// row and returns Subruti.Totmatriz of the twelve adjusted amounts. Both arguments are
        /// parsed as numbers, and a failed parse leaves 0.
        /// </summary>
        public Int64 PpmReajustado(string RutemEmp, string Año)
        {
            Subruti LCls = new Subruti();

            Int64 lAño = 0;
            Int64 lRut = 0;
            // TryParse writes 0 on failure, so a non-numeric year or RUT becomes 0 in the queries
            // below instead of throwing.
            Int64.TryParse(Año, out lAño);
            Int64.TryParse(RutemEmp, out lRut);

            StringBuilder lsb = new StringBuilder("SELECT IvaMes AS IVAMES,L0062 AS IVA062 FROM " + Tabla);
            lsb.Append(" WHERE IvaAño=" + lAño + " AND IvaEmpresa=" + lRut);
            lsb.Append(" ORDER BY IVAMES");

            // Months with no stored row are missing from this result, and their slot in liva062
            // stays 0.
            DataTable DtPpm = new ClassBaseDatos().TablaConFiltro(lsb, "");

            // Reads the factor row for the year with CORMES 12 from the DBF connection, whichever
            // mode the instance uses.
            DataTable DtFactores = LCls.Tabla("CORMONET", " WHERE CORANO=" + lAño + " and CORMES=12", ClassParametros.ConexionDbf);

            // Fourteen factors default to 1.0, so with no factor row every month keeps its stored
            // amount. Slot 0 is never read.
            double[] lgralpeso  = { 1.000, 1.000, 1.000, 1.000, 1.000, 1.000, 1.000, 1.000, 1.000, 1.000, 1.000, 1.000, 1.000, 1.000 };
            int mes=0;

            if (DtFactores.Rows.Count > 0)
            {
                // Slots 1 to 13 are replaced from columns COMES1 to COMES13. A column that fails
                // to parse sets its slot to 0, which zeroes the month that uses it.
                for ( Int32 i = 1 ; i <= 13 ; i++ )
                {
                    mes = Convert.ToInt32(DtFactores.Rows[0]["CORMES"].ToString());

                    Double.TryParse(DtFactores.Rows[0]["COMES" + i.ToString().Trim()].ToString(), out lgralpeso[i]);
                    
                }

            }

            // One slot per month, where month m is stored at index m−1. IVAMES must be between 1
            // and 12 to fit.
            Int64[] liva062 = new Int64[12];


            for (Int32 G = 0; G < DtPpm.Rows.Count; G++)
            {
                mes= Convert.ToInt32(DtPpm.Rows[G]["IVAMES"].ToString());
                // Month m uses factor slot m+1, that is column COMES(m+1). Example: month 3 with
                // IVA062 10,000 and COMES4 of 1.05 stores 10,500, rounded to nearest with ties to
                // even.
                liva062[Convert.ToInt32(DtPpm.Rows[G]["IVAMES"]) - 1] =
                    Convert.ToInt64((Convert.ToDouble(DtPpm.Rows[G]["IVA062"].ToString()) * lgralpeso[mes + 1]));
            }
            return LCls.Totmatriz(liva062);
        }
        /// <summary>
        /// Runs the full monthly calculation. The flags select the groups: 4 remanente, 0 compras,
        /// 1 ventas, 2 honorarios, 3 sueldos, so Lbr needs at least five entries. Each selected
        /// group is recomputed and saved, then Totaliza derives and saves the totals. The returned
        /// DataSet carries only an empty "Resumen" table.
        /// </summary>
        public DataSet Calcula(Boolean[] Lbr)
        {
            Int64[] lsuma = new Int64[3];

            DataSet M = new DataSet();
           

            // All four books are loaded before the flags are checked, so every book source is read
            // even when its group is not selected.
            DataSet Vtas = RecLibro(Libros.Ventas.ToString());
            DataSet Cmp = RecLibro(Libros.Compras.ToString());
            DataSet Cph = RecLibro(Libros.Honorarios.ToString());
            DataSet Cps = RecLibro(Libros.Sueldos.ToString());

            // Remanente runs before Compras so the fresh L0504 is part of the column list that
            // Graba("Compras") writes. The Remanente case never saves by itself.
            if (Lbr[4])
            {
                LlenaIva("Remanente", M, true);
            }
            // Each selected book resets and refills only its own fields. Groups that are not
            // selected keep their current in-memory values, which are zero unless set through
            // properties.
            if (Lbr[0])
            {
                LlenaIva(Libros.Compras.ToString(), Cmp, true);
            }
            if (Lbr[1])
            {
                LlenaIva(Libros.Ventas.ToString(), Vtas, true);
            }
            if (Lbr[2])
            {
                LlenaIva(Libros.Honorarios.ToString(), Cph, true);
            }
            if (Lbr[3])
            {
                LlenaIva(Libros.Sueldos.ToString(), Cps, true);
            }
            // Totaliza must come after all selected books, because it reads their accumulated
            // fields and then saves the derived totals.
            Totaliza();

            // The Resumen table gets its columns here and no rows are added to it.
            DataTable T = new DataTable();

            T.Columns.Add("LINEA", typeof(int));
            T.Columns.Add("DESCRIP", typeof(string));
            T.Columns.Add("CODDOC", typeof(int));
            T.Columns.Add("CANTDOC", typeof(int));
            T.Columns.Add("CODIGO", typeof(int));
            T.Columns.Add("MONTO", typeof(int));
            T.Columns.Add("SIGNO", typeof(string));
            T.TableName = "Resumen";

            M.Tables.Add(T);
            return M;
        }

        #region Metodos Publicos

        /// <summary>
        /// Derives every computed line from the current field values and then saves the 29 results
        /// through Graba("Totales"). It has no inputs of its own, so callers must load or fill the
        /// fields first, as Calcula and GrabaCampo do.
        /// </summary>
        private void Totaliza()
        {
            Int64[] lntot = new Int64[3];
          
            // Total credits are the purchase-side IVA plus the prior balance L0504, minus the
            // refund and certificate lines. L0528, L0593, L0594, L0592, L0539 and L0718 are
            // subtracted.
            L0537 = (L0520 + L0762 + L0766 + L0525 - L0528 + L0532 + L0535 + L0553 + L0504 - L0593 - L0594 - L0592 - L0539 - L0718 + L0164 + L0127 + L0544 + L0523 + L0712 + L0757);

            // Total debits are the sales-side IVA. L0510, L0709 and L0734 are subtracted.
            L0538 = (L0502 + L0764 + L0717 + L0111 + L0759 + L0513 - L0510 - L0709 - L0734 + L0517 + L0501 + L0154 + L0518 + L0713 + L0741);

            // Exactly one of L0089 and L0077 ends nonzero, or both are 0 when debits equal
            // credits. Example: debits 500 and credits 300 give L0089 = 200 and L0077 = 0.
            if (L0538 > L0537)
            {
                L0089 = (L0538 - L0537);
                L0077 = 0;
            }
            else
            {
                L0077 = (L0537 - L0538);
                L0089 = 0;
            }
            // The double product is converted with rounding to nearest, ties to even. Example:
            // 1,000,001 at 1.5 percent gives 15,000.015, which becomes 15,000.
            L0062 = Convert.ToInt64(L0563 * L0115 / 100);
            L0595 = (L0089 + L0760 + L0050 + L0048 + L0151 + L0153 + L0054 + L0056 + L0588 + L0589 + L0062 + L0123 + L0703 + L0066 + L0152 + L0070);

            // Example: L0529 900 and L0530 400 give L0409 = 500. Equal values or a smaller L0529
            // give 0.
            if (L0529 > L0530)
            {
                L0409 = (L0529 - L0530);
            }
            else { L0409 = 0; }
            // lntot[0] is scratch here and is reused later for the remaining negative balance.
            lntot[0] = (L0113 - L0028 - L0548 - L0540 + L0541);

            if (lntot[0] > 0)
            {
                L0550 = lntot[0];
                L0549 = 0;
            }
            else
            {
                L0550 = 0;
                L0549 = (lntot[0] * -1);
            }
         

            // The terms of L0602 come from Ventas, except L0710, which is input-only.
            L0602 = (L0577 + L0032 + L0150 + L0146 + L0752 + L0545 - L0546 - L0710);

            L0603 = (L0576 + L0033 + L0149 + L0085 + L0754 + L0551 - L0559 + L0508 - L0533 + L0552);

            // Ties fall to the else branch, which makes L0506 and L0507 both 0.
            if (L0602 > L0603)
            {
                L0506 = (L0602 - L0603);
                L0507 = 0;
            }
            else
            {
                L0506 = 0; 
                L0507=(L0603-L0602);
            }
            L0543 = (L0556 + L0557 - L0558);

            // Both are cleared first so that a non-positive L0543 leaves them at 0 rather than at
            // values from an earlier run.
            L0598 = 0;
            L0573 = 0;
            if (L0543 > 0)
            {
                // L0598 is the smaller of L0543 and L0089, and L0573 is what remains of L0543.
                // Example: L0543 300 and L0089 200 give L0598 = 200 and L0573 = 100. With L0089 at
                // 0, L0573 takes the whole L0543.
                if (L0543 > L0089)
                {
                    L0598 = L0089;
                    L0573 = L0543 - L0598;
                  
                }
                else
                {
                    L0598 = L0543;
                    L0573 = 0;
                  
                }
            }

            L0596 = (L0039 + L0554 - L0736 + L0597 + L0555);

            L0727 = (L0725 + L0737);

            L0706 = (L0704 + L0705);

            L0570 = (L0160 + L0161);

            L0571 = (L0126 + L0128);

            L0590 = (L0572 + L0568);

            // The pair sums computed just above must exist before this line, because they are
            // subtracted here.
            L0547 = (L0409 + L0552 + L0526 + L0550 + L0506 - L0598 + L0596 - L0727 - L0706 - L0570 - L0571 - L0590);

            // A positive L0547 is payable. It is added to L0595, and all five carry-forward fields
            // are cleared.
            if (L0547 > 0)
            {
                L0728 = 0; L0707 = 0; L0073 = 0; L0130 = 0; L0591 = 0;
                L0091 = (L0547 + L0595);
            }
            else
            {
                // With zero or negative L0547, only L0595 is payable, and the surplus −L0547 is
                // spread across the five special credits in a fixed order. Each takes at most its
                // own total.
                L0091 = L0595;
                lntot[0]=(L0547 * -1);
                // Example: L0547 −150, L0727 100 and L0706 80 give L0728 = 100, L0707 = 50, and
                // L0073, L0130 and L0591 = 0.
                if (L0727 < lntot[0])
                {
                    L0728 = L0727;
                    lntot[0] -= L0728;
                }
                else
                {
                    L0728 = lntot[0];
                    lntot[0] = 0;
                }

                // Each step below repeats the same capping against the remaining surplus, so
                // reordering the steps changes which credit is carried forward.
                if (L0706 < lntot[0])
                {
                    L0707 = L0706;
                    lntot[0] -= L0707;
                }
                else
                {
                    L0707 = lntot[0];
                    lntot[0] = 0;
                }

                if (L0570 < lntot[0])
                {
                    L0073 = L0570;
                    lntot[0] -= L0073;
                }
                else
                {
                    L0073 = lntot[0];
                    lntot[0] = 0;
                }

                if (L0571 < lntot[0])
                {
                    L0130 = L0571;
                    lntot[0] -= L0130;
                }
                else
                {
                    L0130 = lntot[0];
                    lntot[0] = 0;
                }

                if (L0590 < lntot[0])
                {
                    L0591 = (L0590);
                    lntot[0] -= L0590;
                }
                else
                {
                    L0591 = lntot[0];
                    lntot[0] = 0;
                }
 
            }

               // Saves the 29 derived fields. Graba first runs ExisteRegistro, so a missing row
               // leads to an INSERT containing only these columns.
               Graba("Totales");
        }
        /// <summary>
        /// Resets and refills the fields of one book from the dataset that RecLibro loaded. With
        /// Grabar true it saves that group through Graba. The case names must match exactly:
        /// "Remanente", "Compras", "Ventas", "Honorarios", "Sueldos". Any other name only reloads
        /// the PPM rate.
        /// </summary>
        public void LlenaIva(string libro, DataSet Ds, bool Grabar)
        {
            DataTable T = new DataTable();
            

            // Parsed columns of the current row, reset for each row. Slot 3 is the sign, 1 or −1,
            // that some sums multiply by, and slots not read for a mode stay 0.
            Int64[] reg=new long[16];
            // Additional-tax columns of the row. Slots 0 to 4 are the ones added into fields, and
            // the Remanente case reuses slot 0 as scratch.
            Int64[] lmatriz = new Int64[7];
            // Receives the eleven-slot result of Ttbol for boletas and card vouchers.
            Int64[] lmatriz2 = new Int64[11];

            // Slot 0 receives the issue date of each sales row. DateTime.TryParse leaves
            // DateTime.MinValue when the text does not parse, and that value is then passed to
            // Piva.
            DateTime[] FFacts = { new DateTime(1900, 01, 01), new DateTime(1900, 1, 1) };
            double[] lutm = new double[2];

            Subruti LCls = new Subruti();

            ClassDocSii DocSii = new ClassDocSii();

            ClassEmpresas Empresa = new ClassEmpresas();
            Empresa.EmRut_ = ClassParametros.RutCliente;
            if (DBF) { Empresa.RecuperaDatosDbf(); }
            else { Empresa.RecuperaDatos(); }
            // Reloading the rate on every call means a rate changed in the company record takes
            // effect on the next LlenaIva, until Recupera loads the stored one again.
            L0115 = Empresa.EmPpm_;

            switch (libro)
             {
                    case "Remanente":

                       // Cleared first so that no prior balance, or unusable values from
                       // UtmParaIva, leave 0 instead of a stale amount.
                       L0504 = 0;
                        lmatriz[0] = RecuperaRemanente();
                        if (lmatriz[0] > 0)
                        {
                            ClassDatosMensuales datos = new ClassDatosMensuales();
                            double[] luts = datos.UtmParaIva(DBF, IvaMes.ToString(), IvaAño.ToString());
                            // Both values must be positive. The first is a divisor, and the second
                            // scales the result.
                            if ((luts[0] > 0) && luts[1] > 0)
                            {
                                // Converts through the two values with two-decimal rounding.
                                // Example: a balance of 100,000 with 50,000 and 51,000 gives 2.00
                                // and then 102,000. The cast to Int64 truncates any fraction.
                                lutm[0] = Math.Round(lmatriz[0] / luts[0], 2);
                                lutm[1] = lutm[0] * luts[1];
                                L0504 = (Int64)lutm[1];
                            }
                        }
                        break;

                    // Only the purchase fields are reset here. The sales, totals and other fields
                    // keep their values.
                    case "Compras":
                        L0511 = 0;
                        L0514 = 0;
                        L0564 = 0;
                        L0521 = 0;
                        L0566 = 0;
                        L0560 = 0;
                        L0584 = 0;
                        L0562 = 0;
                        L0519 = 0;
                        L0520 = 0;
                        L0761 = 0;
                        L0762 = 0;
                        L0524 = 0;
                        L0525 = 0;
                        L0527 = 0;
                        L0528 = 0;
                        L0531 = 0;
                        L0532 = 0;
                        L0534 = 0;
                        L0535 = 0;

                        L0742 = 0;
                        L0127 = 0;
                        L0744 = 0;
                        L0544 = 0;
                        L0536 = 0; L0553 = 0; L0556 = 0; L0039 = 0; L0554 = 0; L0575 = 0;
                        L0574 = 0; L0580 = 0; L0582 = 0; L0753 = 0; L0551 = 0; L0559 = 0;

                        // Purchases are read from the "Encabezamiento" table of the dataset. A
                        // dataset without it gives null, and Rows then fails.
                        T = Ds.Tables["Encabezamiento"];

                        for (int i = 0; i < T.Rows.Count; i++)
                        {

                            if (DBF)
                            {
                                // Slot 3 starts at 1 so that sums multiplied by the sign count
                                // normally unless the type below flips it.
                                reg[0] = 0;
                                reg[1] = 0;
                                reg[2] = 0;
                                reg[3] = 1;
                                reg[4] = 0;
                                reg[5] = 0;
                                reg[6] = 0;
                                reg[7] = 0;
                                reg[8] = 0;
                                lmatriz[0] = 0;
                                // A value that fails to parse becomes 0, so a blank or malformed
                                // column simply drops out of every condition and sum.
                                Int64.TryParse(T.Rows[i]["LCOTIPO"].ToString(), out reg[0]);
                                Int64.TryParse(T.Rows[i]["LCOAFEC"].ToString(), out reg[1]);
                                Int64.TryParse(T.Rows[i]["LCOIVAT"].ToString(), out reg[2]);
                                Int64.TryParse(T.Rows[i]["LCOTOTA"].ToString(), out reg[4]);
                                Int64.TryParse(T.Rows[i]["LCOEXEN"].ToString(), out reg[5]);
                                Int64.TryParse(T.Rows[i]["LCOSUP"].ToString(), out reg[6]);
                                Int64.TryParse(T.Rows[i]["LCOIVAA"].ToString(), out reg[7]);
                                Int64.TryParse(T.Rows[i]["LCOPETR"].ToString(), out reg[8]);
                                Int64.TryParse(T.Rows[i]["LCOIL27"].ToString(), out lmatriz[0]);
                                Int64.TryParse(T.Rows[i]["LCOIL15"].ToString(), out lmatriz[1]);
                                Int64.TryParse(T.Rows[i]["LCOIL15C"].ToString(), out lmatriz[2]);
                                Int64.TryParse(T.Rows[i]["LCOIL13"].ToString(), out lmatriz[3]);
                                Int64.TryParse(T.Rows[i]["LCOIL18"].ToString(), out lmatriz[4]);
                                
                                // Rows whose LCORUTP text equals this exact string add nothing.
                                // The comparison is on the raw text, so another spelling of the
                                // same number would not match.
                                if (T.Rows[i]["LCORUTP"].ToString() != "99999998")
                                {

                                    // Types 5 and 6 carry sign −1. Only the sums that multiply by
                                    // reg[3] are reduced, while the plain IVA sums below still add
                                    // the amount.
                                    if (reg[0] == 6 || reg[0] == 5)
                                    {
                                        reg[3] = -1;
                                    }
                                    // Electronic types 2, 4 and 6 split by LCOAFEC: value 2 goes
                                    // to L0514, anything else to L0511, both signed.
                                    if (reg[0] == 2 || reg[0] == 4 || reg[0] == 6)//factura electronica
                                    {
                                        if (reg[1] == 2)
                                        {
                                            L0514 += ((reg[2]) * reg[3]);
                                        }
                                        else
                                        {

                                            L0511 += (reg[2]) * reg[3];
                                        }
                                    }
                                    // Counts rows with LCOAFEC 2, except types 7 and 8, and adds
                                    // signed total minus IVA. Example: total 11,900 and IVA 1,900
                                    // on a type 6 row subtract 10,000.
                                    if (reg[1] == 2 && reg[0] != 7 && reg[0] != 8)
                                    {
                                        L0564 += 1;
                                        L0521 += ((reg[4] - reg[2]) * reg[3]);
                                    }
                                    // Types 7 and 8 with LCOAFEC 3 add total minus IVA without a
                                    // sign.
                                    if ((reg[0] == 7 || reg[0] == 8) && reg[1] == 3)
                                    {
                                        L0566 += 1;
                                        L0560 += reg[4] - reg[2];
                                    }
                                    // Exempt amounts count only for LCOAFEC 3 or 4 and not type 8.
                                    // The count rises only when the amount is nonzero, but the
                                    // signed amount is always added.
                                    if ((reg[1] == 3 || reg[1] == 4) && reg[0] != 8)
                                    {
                                        if (reg[5] != 0)
                                        {
                                            L0584 += 1;
                                        }
                                        L0562 += reg[5] * reg[3];
                                    }

                                    // Covers types up to 2 and type 9 when LCOAFEC is not 3, 6 or
                                    // 2. LCOSUP 2 on a non-type-6 row goes to the supermarket
                                    // pair, and everything else to the plain invoice pair.
                                    if ((reg[0] <= 2 || reg[0] == 9) && reg[1] != 3 && reg[1] != 6 && reg[1] != 2)
                                    {
                                        if (reg[6] == 2 && reg[0] != 6 && reg[1] != 2)
                                        {
                                            L0761 += 1;
                                            L0762 += (reg[2]);


                                        }
                                        else
                                        {
                                            L0519 += 1;
                                            L0520 += (reg[2]);
                                        }

                                    }
                                    // Same type set with LCOAFEC 6 goes to the fixed-asset pair.
                                    if ((reg[0] <= 2 || reg[0] == 9) && reg[1] == 6 && reg[1] != 2)
                                    {
                                        L0524 += 1;
                                        L0525 += (reg[2]);
                                    }
                                    // Types 5 and 6 outside LCOAFEC 3 and 2 count as credit notes.
                                    // The IVA is added unsigned, and Totaliza subtracts L0528
                                    // later.
                                    if ((reg[0] == 5 || reg[0] == 6) && reg[1] != 3 && reg[1] != 2)
                                    {
                                        L0527 += 1;
                                        L0528 += (reg[2]);
                                    }
                                    // Types 3 and 4 outside LCOAFEC 3 and 2 go to the debit-note
                                    // pair.
                                    if ((reg[0] == 3 || reg[0] == 4) && reg[1] != 3 && reg[1] != 2)
                                    {
                                        L0531 += 1;
                                        L0532 += (reg[2]);
                                    }
                                    // Type 7 and type 8 rows outside LCOAFEC 2 are split between
                                    // L0534/L0535 and L0536/L0553. These checks are independent of
                                    // the earlier 7/8 import check, so one row can hit both.
                                    if (reg[0] == 7 && reg[1] != 2)
                                    {
                                        L0534 += 1;
                                        L0535 += (reg[2]);
                                    }
                                    if (reg[0] == 8 && reg[1] != 2)
                                    {
                                        L0536 += 1;
                                        L0553 += (reg[2]);

                                    }
                                    // Only type 5 rows add LCOIVAA. Their sign is −1, so the
                                    // amount lowers L0556.
                                    if (reg[0] == 5)
                                    {
                                        L0556 += reg[7] * reg[3];
                                    }
                                    // LCOAFEC 4 adds LCOPETR times the sign to L0127, whatever the
                                    // type.
                                    if (reg[1] == 4)
                                    {
                                        L0127 += reg[8] * reg[3];
                                    }
                                    // Type 9 IVA goes to L0039 when LCOAFEC is 1 or 6, and to
                                    // L0554 otherwise, unsigned.
                                    if (reg[0] == 9)
                                    {
                                        if (reg[1] == 1 || reg[1] == 6)
                                        {
                                            L0039 += reg[2];
                                        }
                                        else
                                        {
                                            L0554 += reg[2];
                                        }
                                    }
                                    // When LCOAFEC is 7, types 1 and 2 spread the five tax columns
                                    // over L0575, L0574, L0580, L0582 and L0753 in that order.
                                    // Types 3 and 4, or 5 and 6, add the sum of all five to L0551
                                    // or L0559.
                                    if (reg[1] == 7)//Donacion
                                    {
                                        if (reg[0] == 1 || reg[0] == 2)
                                        {
                                            if (lmatriz[0] != 0)
                                            {
                                                L0575 += lmatriz[0];
                                            }
                                            if (lmatriz[1] != 0)
                                            {
                                                L0574 += lmatriz[1];
                                            }
                                            if (lmatriz[2] != 0)
                                            {
                                                L0580 += lmatriz[2];
                                            }
                                            if (lmatriz[3] != 0)
                                            {
                                                L0582 += lmatriz[3];
                                            }
                                            if (lmatriz[4] != 0)
                                            {
                                                L0753 += lmatriz[4];
                                            }
                                        }
                                        if (reg[0] == 3 || reg[0] == 4)
                                        {
                                            L0551 += lmatriz[0] + lmatriz[1] + lmatriz[2] + lmatriz[3] + lmatriz[4];
                                        }
                                        if (reg[0] == 5 || reg[0] == 6)
                                        {
                                            L0559 += lmatriz[0] + lmatriz[1] + lmatriz[2] + lmatriz[3] + lmatriz[4];
                                        }
                                    }
                                }
                            }
                            else
                            {

                                // The SQL branch reads more columns, so all sixteen slots and six
                                // tax slots are cleared for each row.
                                reg[0] = 0;
                                reg[1] = 0;
                                reg[2] = 0;
                                reg[3] = 1;
                                reg[4] = 0;
                                reg[5] = 0;
                                reg[6] = 0;
                                reg[7] = 0;
                                reg[8] = 0;
                                reg[9] = 0;
                                reg[10] = 0;
                                reg[11] = 0;
                                reg[12] = 0;
                                reg[13] = 0;
                                reg[14] = 0;
                                reg[15] = 0;
                                lmatriz[0] = 0;
                                lmatriz[1] = 0;
                                lmatriz[2] = 0;
                                lmatriz[3] = 0;
                                lmatriz[4] = 0;
                                lmatriz[5] = 0;

                                // Document types are tested through the ClassDocSii predicates
                                // below, except the literal type 914, which is compared directly.
                                Int64.TryParse(T.Rows[i]["FacTipoSii"].ToString(), out reg[0]);
                                Int64.TryParse(T.Rows[i]["FacSerecho"].ToString(), out reg[1]);
                                Int64.TryParse(T.Rows[i]["FacIva"].ToString(), out reg[2]);
                                Int64.TryParse(T.Rows[i]["FacTotal"].ToString(), out reg[4]);
                                Int64.TryParse(T.Rows[i]["FacExento"].ToString(), out reg[5]);
                                Int64.TryParse(T.Rows[i]["FacSuperm"].ToString(), out reg[6]);
                                Int64.TryParse(T.Rows[i]["FacActFijo"].ToString(), out reg[7]);
                                Int64.TryParse(T.Rows[i]["FacHarina"].ToString(), out reg[8]);
                                Int64.TryParse(T.Rows[i]["FacDieselMaq"].ToString(), out reg[9]);
                                Int64.TryParse(T.Rows[i]["FacDieselTra"].ToString(), out reg[10]);
                                Int64.TryParse(T.Rows[i]["FacPetr"].ToString(), out reg[11]);
                               
                                //retenciones
                                Int64.TryParse(T.Rows[i]["FacRetTotal"].ToString(), out reg[12]);
                                Int64.TryParse(T.Rows[i]["FacRetParc"].ToString(), out reg[13]);
                                Int64.TryParse(T.Rows[i]["FacIvaRet"].ToString(), out reg[14]);
                             
                                Int64.TryParse(T.Rows[i]["FacIl30"].ToString(), out lmatriz[0]);
                                Int64.TryParse(T.Rows[i]["FacIl25"].ToString(), out lmatriz[1]);
                                Int64.TryParse(T.Rows[i]["FacIl15C"].ToString(), out lmatriz[2]);
                                Int64.TryParse(T.Rows[i]["FacIl13"].ToString(), out lmatriz[3]);
                                Int64.TryParse(T.Rows[i]["FacIl18"].ToString(), out lmatriz[4]);
                                Int64.TryParse(T.Rows[i]["FacIl21"].ToString(), out lmatriz[5]);

                                // Sign −1 for credit notes, applied only in the sums that multiply
                                // by reg[3].
                                if (DocSii.SiNotaCred(reg[0].ToString()))
                                {
                                    reg[3] = -1;
                                }
                                // Electronic documents split by FacSerecho: value 1 goes to L0514,
                                // anything else to L0511, both signed.
                                if (DocSii.SiDocElectronico(reg[0].ToString()))//factura electronica
                                {
                                    if (reg[1] == 1)
                                    {
                                        L0514 += ((reg[2]) * reg[3]);
                                    }
                                    else
                                    {

                                        L0511 += (reg[2]) * reg[3];
                                    }
                                }
                                // FacSerecho 1 also counts the row in L0564 and adds signed total
                                // minus IVA to L0521.
                                if (reg[1] == 1)
                                {
                                    L0564 += 1;
                                    L0521 += ((reg[4] - reg[2]) * reg[3]);
                                }
                                // Any row with a nonzero exempt amount is counted, and the signed
                                // amount is added, whatever its type.
                                if (reg[5] != 0)
                                {
                                    L0584 += 1;
                                    L0562 += reg[5] * reg[3];
                                }

                                // FacSuperm 1 adds the row to the supermarket pair. This test does
                                // not exclude the fixed-asset test below, so a row with both flags
                                // counts in both.
                                if (reg[6] == 1)
                                {
                                    L0761 += 1;
                                    L0762 += (reg[2]);
                                }
                                if (reg[7] == 1 && !DocSii.SiNotaCred(reg[0].ToString()) && reg[0] != 914)
                                {
                                    L0524 += 1;
                                    L0525 += (reg[2]);
                                }
                                // Plain invoices and purchase invoices land here only when none of
                                // FacSerecho 1, FacActFijo or FacSuperm is set, which keeps them
                                // out of the pairs above.
                                if ((DocSii.SiFactura(reg[0].ToString()) || DocSii.SiFacturaCompra(reg[0].ToString())) && reg[1] != 1 && reg[7] == 0 && reg[6] == 0)
                                {
                                    L0519 += 1;
                                    L0520 += (reg[2]);
                                }
                                // Credit-note IVA is added unsigned, and the subtraction happens
                                // in Totaliza.
                                if (DocSii.SiNotaCred(reg[0].ToString()))
                                {
                                    L0527 += 1;
                                    L0528 += (reg[2]);
                                }
                                if (DocSii.SiNotaDebito(reg[0].ToString()))
                                {
                                    L0531 += 1;
                                    L0532 += (reg[2]);
                                }
                                // Type 914 splits on FacActFijo: 0 goes to L0534/L0535, 1 goes to
                                // L0536/L0553.
                                if (reg[0] == 914 && reg[7] == 0)
                                {
                                    L0534 += 1;
                                    L0535 += (reg[2]);
                                }
                                if (reg[7] == 1&&reg[0] == 914)
                                {
                                    L0536 += 1;
                                    L0553 += (reg[2]);

                                }
                                // Every row with a nonzero FacHarina adds it times the sign to
                                // L0556.
                                if (reg[8] != 0)
                                {
                                    L0556 += reg[8] * reg[3];
                                }
                                if (reg[11] != 0 && reg[10] != 1)//petroleo
                                {
                                    L0742 += reg[11] * reg[3];
                                    // L0127 is overwritten with the running petroleum total after
                                    // each qualifying row, so in SQL mode it ends equal to L0742.
                                    L0127 = L0742;
                                }
                                // Rows flagged FacDieselTra 1 put their FacPetr amount into L0544
                                // instead, so each petroleum amount lands in exactly one of the
                                // two fields.
                                if (reg[10] == 1)//diesel trans
                                {
                                    L0544 += reg[11] * reg[3];
                                }

                                 // Retained IVA on purchase invoices: FacRetTotal 1 adds FacIvaRet
                                 // to L0039, and FacRetParc 1 adds it to L0554. With both flags
                                 // set, the amount is added to both.
                                 if (DocSii.SiFacturaCompra(reg[0].ToString()))//factura de compra
                                 {
                                    if (reg[12] == 1)//retenciones
                                    {
                                            L0039 += reg[14];
                                    }
                                    if (reg[13] == 1)
                                    {
                                        L0554 += reg[14];
                                    }
                                 }
                             
                                    // The tax columns are looked at only when Totmatriz of the
                                    // row's tax slots is nonzero. Invoices then spread them by
                                    // column, while debit and credit notes add their five-column
                                    // sum to L0551 or L0559.
                                    if (LCls.Totmatriz(lmatriz) != 0)
                                    {

                                        if (DocSii.SiFactura(reg[0].ToString()))
                                        {
                                            if (lmatriz[0] != 0)
                                            {
                                                L0575 += lmatriz[0];
                                            }
                                            if (lmatriz[1] != 0)
                                            {
                                                L0574 += lmatriz[1];
                                            }
                                            if (lmatriz[2] != 0)
                                            {
                                                L0580 += lmatriz[2];
                                            }
                                            if (lmatriz[3] != 0)
                                            {
                                                L0582 += lmatriz[3];
                                            }
                                            if (lmatriz[4] != 0)
                                            {
                                                L0753 += lmatriz[4];
                                            }
                                        }
                                        if (DocSii.SiNotaDebito(reg[0].ToString()))
                                        {
                                            L0551 += lmatriz[0] + lmatriz[1] + lmatriz[2] + lmatriz[3] + lmatriz[4];
                                        }
                                        if (DocSii.SiNotaCred(reg[0].ToString()))
                                        {
                                            L0559 += lmatriz[0] + lmatriz[1] + lmatriz[2] + lmatriz[3] + lmatriz[4];
                                        }
                                    }

                            }
                        }
                        // Saves only the Compras column list, which also carries L0504. Graba
                        // decides INSERT or UPDATE from whether the row exists.
                        if (Grabar) { Graba("Compras"); }
                        break;

                    // Resets only the sales fields. Fields shared with Totaliza, such as L0126,
                    // are recomputed here, which changes the L0571 credit on the next Totaliza.
                    case "Ventas":
                        L0585 = 0;
                        L0020 = 0;
                        L0563 = 0;
                        L0586 = 0;
                        L0142 = 0;
                        L0515 = 0;
                        L0587 = 0;
                        L0503 = 0;
                        L0502 = 0;
                        L0110 = 0;
                        L0758 = 0;
                        L0111 = 0;
                        L0759 = 0;
                        L0142 = 0;
                        L0512 = 0;
                        L0513 = 0;
                        L0509 = 0;
                        L0510 = 0;
                        L0516 = 0;
                        L0517 = 0;
                        L0500 = 0;
                        L0501 = 0;
                        L0126 = 0;
                        L0577 = 0;
                        L0032 = 0;
                        L0150 = 0;
                        L0146 = 0;
                        L0752 = 0;
                        L0545 = 0;
                        L0546 = 0;
                        L0563 = 0;
                        // Sales rows also come from the "Encabezamiento" table of the loaded
                        // dataset.
                        T = Ds.Tables["Encabezamiento"];

                        for (int i = 0; i < T.Rows.Count; i++)
                        {
                            if (DBF)
                            {

                                reg[0] = 0;
                                reg[1] = 0;
                                reg[2] = 0;
                                reg[3] = 1;
                                reg[4] = 0;
                                reg[5] = 0;
                                reg[6] = 0;
                                reg[7] = 0;
                                reg[8] = 0;
                                reg[9] = 0;
                                reg[10] = 0;
                                reg[11] = 0;
                                reg[12] = 0;
                                reg[13] = 0;

                                lmatriz[0] = 0;

                                // DBF sales columns: VENTIPO type, VENAFEC kind, VENIVAT IVA,
                                // VENTOTA total, VENUSUA, and the separate electronic total and
                                // exempt columns used for boletas.
                                Int64.TryParse(T.Rows[i]["VENTIPO"].ToString(), out reg[0]);
                                Int64.TryParse(T.Rows[i]["VENAFEC"].ToString(), out reg[1]);
                                Int64.TryParse(T.Rows[i]["VENIVAT"].ToString(), out reg[2]);
                                Int64.TryParse(T.Rows[i]["VENTOTA"].ToString(), out reg[4]);
                                Int64.TryParse(T.Rows[i]["VENUSUA"].ToString(), out reg[5]);
                                DateTime.TryParse(T.Rows[i]["VENFEEM"].ToString(), out FFacts[0]);
                                Int64.TryParse(T.Rows[i]["VENIVAA"].ToString(), out reg[6]);
                                Int64.TryParse(T.Rows[i]["VENTOTAE"].ToString(), out reg[7]);
                                Int64.TryParse(T.Rows[i]["VENEXEN"].ToString(), out reg[8]);
                                Int64.TryParse(T.Rows[i]["VENEXENE"].ToString(), out reg[9]);
                                Int64.TryParse(T.Rows[i]["VENNUME"].ToString(), out reg[10]);
                                Int64.TryParse(T.Rows[i]["VENRUTP"].ToString(), out reg[11]);
                                Int64.TryParse(T.Rows[i]["VENNUMH"].ToString(), out reg[12]);
                                Int64.TryParse(T.Rows[i]["VENNUMEE"].ToString(), out reg[13]);
                                Int64.TryParse(T.Rows[i]["VENIL50"].ToString(), out lmatriz[0]);
                                Int64.TryParse(T.Rows[i]["VENIL15"].ToString(), out lmatriz[1]);
                                Int64.TryParse(T.Rows[i]["VENIL15C"].ToString(), out lmatriz[2]);
                                Int64.TryParse(T.Rows[i]["VENIL13"].ToString(), out lmatriz[3]);
                                Int64.TryParse(T.Rows[i]["VENIL18"].ToString(), out lmatriz[4]);

                                // Rows whose VENRUTP text equals this exact string add nothing, as
                                // in the purchase branch.
                                if (T.Rows[i]["VENRUTP"].ToString() != "99999998")
                                { 
                                // Type 2 counts as an export: the total goes to L0020 and into
                                // L0563. Other types with VENAFEC 2 and type up to 7 are handled
                                // in the else branch.
                                if (reg[0] == 2)
                                {
                                    L0585 += 1;
                                    L0020 += reg[4];
                                    L0563 += reg[4];
                                }
                                else 
                                {
                                    // Type 5 subtracts its total from L0142 without counting. The
                                    // other types up to 7 count the row and add the total.
                                    if (reg[1] == 2 && reg[0] <= 7)
                                    {
                                        if (reg[0] != 5)
                                        {
                                            L0586 += 1;
                                            L0142 += reg[4];
                                        }
                                        else 
                                        {
                                            L0142 -= reg[4];
                                        }
                                    }
                                }
                                    // Type 3 with VENAFEC 5 adds total minus IVA to both L0587 and
                                    // L0563.
                                    if (reg[0] == 3 && reg[1] == 5)
                                    {
                                        L0515 += 1;
                                        L0587 += (reg[4] - reg[2]);
                                        L0563 += reg[4] - reg[2];
                                    }
                                    // Types 1 and 7 add IVA to L0502 and total minus IVA to L0563.
                                    // With VENAFEC 4 they also add VENUSUA. Example: 11,900, 1,900
                                    // and 300 add 10,300.
                                    if (reg[0] == 1 || reg[0] == 7)
                                    {
                                        L0503 += 1;
                                        L0502 += (reg[2]);
                                        if (reg[1] != 4)
                                        {
                                            L0563 += reg[4] - reg[2];
                                        }
                                        else
                                        {
                                            L0563 += reg[4] - reg[2] + reg[5];
                                        }
                                    }
                                    // Type 15 is handled as boletas. Piva supplies the divisor
                                    // array for the issue date, and Ttbol splits the amounts.
                                    if (reg[0] == 15)
                                    {
                                        lutm = LCls.Piva(FFacts[0]);

                                        // The exempt amount is added to the first argument because
                                        // Ttbol subtracts EXBOL from it, so the gross used is
                                        // VENTOTA itself.
                                        lmatriz2 = Ttbol(reg[4] + reg[8], reg[6], reg[7], reg[8], reg[9], lutm, "");

                                        // A nonzero electronic exempt part and no RUT count the
                                        // folio range VENNUMH − VENNUME + 1. Otherwise the row
                                        // counts 1 when VENNUME is positive.
                                        if (reg[9] != 0 && reg[11] == 0)
                                        {
                                            L0110 += ((reg[12] - reg[10] + 1));

                                        }

                                        else
                                        {
                                            if (reg[10] > 0)
                                            {
                                                L0110 += 1;
                                            }
                                        }
                                        // VENNUMEE is added as a count whenever the electronic
                                        // total or electronic exempt is positive.
                                        if ((reg[7] + reg[9]) > 0)
                                        {
                                            L0758 += reg[13];
                                        }
                                        // With no RUT, the Ttbol split is used: L0111 takes slot
                                        // 5, L0759 takes slot 8, both exempt columns go to L0142,
                                        // and L0563 gets exempt plus gross minus the remainder
                                        // parts.
                                        if (reg[11] == 0)//Sin Rut&
                                        {
                                            L0111 += lmatriz2[5];
                                            L0759 += lmatriz2[8];
                                            L0142 += reg[8] + reg[9];
                                            L0563 += lmatriz2[3] + lmatriz2[10] - lmatriz2[2];
                                        }
                                        else
                                        {
                                            // With a RUT, the row's IVA and total minus IVA are
                                            // used directly instead of the Ttbol split.
                                            L0111 += reg[2];
                                            L0563 += reg[4] - reg[2];
                                        }
                                    }
                                    if (reg[0] == 4)
                                    {
                                        L0512 += 1;
                                        L0513 += (reg[2]);
                                        L0563 += reg[4] - reg[2];
                                    }
                                    // Type 5 subtracts total minus IVA from L0563. Example: 5,950
                                    // with IVA 950 lowers it by 5,000.
                                    if (reg[0] == 5)
                                    {
                                        L0509 += 1;
                                        L0510 += (reg[2]);
                                        L0563 -= reg[4] - reg[2];
                                    }
                                    // Type 3 with VENAFEC 6 adds IVA minus VENUSUA to L0517 and
                                    // total minus IVA to L0563.
                                    if (reg[0] == 3 && reg[1] == 6)
                                    {
                                        L0516 += 1;
                                        L0517 += (reg[2] - reg[5]);
                                        L0563 += reg[4] - reg[2];
                                    }
                                    if (reg[0] == 6)
                                    {
                                        L0500 += 1;
                                        L0501 += (reg[2]);
                                        L0563 += reg[4] - reg[2];
                                    }
                                    // VENAFEC 4 adds VENUSUA to L0126, negated for every type
                                    // except 1. The sign flip lasts only for this row, because
                                    // reg[3] is reset at the next row.
                                    if (reg[1] == 4)
                                    {
                                        if (reg[0] != 1) { reg[3] = -1; }
                                        L0126 += (reg[5] * reg[3]);
                                    }
                                    // VENAFEC 8 spreads the five tax columns over L0577, L0032,
                                    // L0150, L0146 and L0752 for types other than 4 and 5. Types 4
                                    // and 5 add the five-column sum to L0545 or L0546.
                                    if (reg[1] == 8)//Donacion propina libre
                                    {
                                        if (reg[0] != 4 && reg[0] != 5)
                                        {
                                            L0577 += lmatriz[0];
                                            L0032 += lmatriz[1];
                                            L0150 += lmatriz[2];
                                            L0146 += lmatriz[3];
                                            L0752 += lmatriz[4];
                                        }
                                        if (reg[0] == 4)
                                        {
                                            L0545 += lmatriz[0] + lmatriz[1] + lmatriz[2] + lmatriz[3] + lmatriz[4];
                                        }
                                        if (reg[0] == 5)
                                        {
                                            L0546 += lmatriz[0] + lmatriz[1] + lmatriz[2] + lmatriz[3] + lmatriz[4];
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // SQL sales never read reg[1], reg[6], reg[7] or reg[9], so they
                                // stay 0. Ttbol therefore sees no INFMIN, card or card-exempt
                                // amounts here.
                                reg[0] = 0;
                                reg[1] = 0;
                                reg[2] = 0;
                                reg[3] = 1;
                                reg[4] = 0;
                                reg[5] = 0;
                                reg[6] = 0;
                                reg[7] = 0;
                                reg[8] = 0;
                                reg[9] = 0;
                                reg[10] = 0;
                                reg[11] = 0;
                                reg[12] = 0;
                                reg[13] = 0;

                                lmatriz[0] = 0;
                                Int64.TryParse(T.Rows[i]["FacTipoSii"].ToString(), out reg[0]);
                                Int64.TryParse(T.Rows[i]["FacIva"].ToString(), out reg[2]);
                                Int64.TryParse(T.Rows[i]["FacTotal"].ToString(), out reg[4]);
                                Int64.TryParse(T.Rows[i]["Fac65Cons"].ToString(), out reg[5]);
                                DateTime.TryParse(T.Rows[i]["FacFechaEm"].ToString(), out FFacts[0]);
                                Int64.TryParse(T.Rows[i]["FacExento"].ToString(), out reg[8]);
                                Int64.TryParse(T.Rows[i]["FacNumero"].ToString(), out reg[10]);
                                Int64.TryParse(T.Rows[i]["FacRutPro"].ToString(), out reg[11]);
                                Int64.TryParse(T.Rows[i]["FacNumeroH"].ToString(), out reg[12]);
                                // Both slot 12 and slot 13 read FacNumeroH, so folio ranges run
                                // from FacNumero to FacNumeroH.
                                Int64.TryParse(T.Rows[i]["FacNumeroH"].ToString(), out reg[13]);
                                Int64.TryParse(T.Rows[i]["FacIl30"].ToString(), out lmatriz[0]);
                                Int64.TryParse(T.Rows[i]["FacIl25"].ToString(), out lmatriz[1]);
                                Int64.TryParse(T.Rows[i]["FacIl15C"].ToString(), out lmatriz[2]);
                                Int64.TryParse(T.Rows[i]["FacIl13"].ToString(), out lmatriz[3]);
                                Int64.TryParse(T.Rows[i]["FacIl18"].ToString(), out lmatriz[4]);
                                Int64.TryParse(T.Rows[i]["FacIl21"].ToString(), out lmatriz[5]);


                                // Export types add count and signed total to L0585, L0020 and
                                // L0563. Being an export excludes the exempt branch that follows.
                                if (DocSii.SiExportacion(reg[0].ToString()))
                                {
                                    if (reg[0] == 112) { reg[3] = -1; }//nota de credito de exportacion
                                    L0585 += 1;
                                    L0020 += reg[4] * reg[3];
                                    L0563 += reg[4] * reg[3];
                                }
                                    else if (reg[8] != 0)
                                    {
                                        // The exempt path applies to non-export rows with a
                                        // nonzero FacExento that are neither boletas nor card
                                        // vouchers. Those two types add their exempt part through
                                        // Ttbol further down.
                                        if (!DocSii.SiBoleta(reg[0].ToString()) && !DocSii.SiTransbank(reg[0].ToString()))
                                        {
                                            if (!DocSii.SiNotaCred(reg[0].ToString()))
                                            {
                                                L0586 += 1;
                                                L0142 += reg[8];
                                                // Non-credit-note rows count in L0586 and add
                                                // FacExento to L0142. FacExento is added to L0563
                                                // only for types outside SiFactura, SiNotaDebito and
                                                // SiFacturaCompra.
                                                if (!DocSii.SiFactura(reg[0].ToString()) && !DocSii.SiNotaDebito(reg[0].ToString()) && !DocSii.SiFacturaCompra(reg[0].ToString())) { L0563 += reg[8]; }
                                            }
                                            else 
                                            {
                                                L0142 -= reg[8];
                                            }

                                        }
                                    }
                                    // A purchase invoice passes both this test and the one further
                                    // down, so one row updates L0515/L0587/L0563 and also
                                    // L0516/L0517.
                                    if (DocSii.SiFacturaCompra(reg[0].ToString()))
                                    {
                                        L0515 += 1;
                                        L0587 += (reg[4] - reg[2]);
                                        L0563 += reg[4] - reg[2];
                                    }
                                    // Invoices add IVA to L0502 and total minus IVA to L0563, plus
                                    // Fac65Cons when it is nonzero.
                                    if (DocSii.SiFactura(reg[0].ToString()))
                                    {
                                        L0503 += 1;
                                        L0502 += (reg[2]);

                                        if (reg[5] == 0)
                                        {
                                            L0563 += reg[4] - reg[2];
                                        }
                                        else
                                        {
                                            L0563 += reg[4] - reg[2] + reg[5];
                                        }
                                    }
                                    if (DocSii.SiBoleta(reg[0].ToString()))
                                    {
                                        lutm = LCls.Piva(FFacts[0]);

                                        // With slots 6, 7 and 9 at 0, Ttbol works on FacTotal −
                                        // FacExento. Example: 13,000 total, 500 exempt and PIV[1]
                                        // 1.25 give quotient 10,000, remainder 2,500, slot 3 = 500
                                        // and slot 10 = 12,500.
                                        lmatriz2 = Ttbol(reg[4], reg[6], reg[7], reg[8], reg[9], lutm, "");

                                        // Continuing the example without a RUT, folios 101 to 150
                                        // add 50 to L0110. Because slot 3 is positive they also
                                        // add 50 to L0586.
                                        if (reg[11] == 0)//Sin Rut&
                                        {
                                            L0110 += ((reg[12] - reg[10] + 1));
                                            if (lmatriz2[3] > 0)//(Exentas)
                                            {
                                               L0586 +=  ((reg[12] - reg[10] + 1));
                                            }
                                        }

                                        else
                                        {
                                            if (reg[10] > 0)
                                            {
                                                L0110 += 1;
                                                if (lmatriz2[3] > 0) { L0586 += 1; }
                                            }
                                        }

                                        L0111 += (lmatriz2[5]);
                                        // Exempt plus gross minus the remainder part. In the
                                        // example, 500 + 12,500 − 2,500 adds 10,500 to L0563,
                                        // while L0111 gets 2,500 and L0142 gets 500.
                                        L0563 += (lmatriz2[3] + lmatriz2[10] - lmatriz2[2]);
                                        if (lmatriz2[3] > 0)
                                        {
                                            L0142 += lmatriz2[3];
                                        }

                                    }
                                    if (DocSii.SiTransbank(reg[0].ToString()))//boleta con tarjeta
                                    {
                                        lutm = LCls.Piva(FFacts[0]);
                                        lmatriz2 = Ttbol(reg[4], reg[6], reg[7], reg[8], reg[9], lutm, "");
                                        // Card vouchers always add their folio range to L0758. The
                                        // range also goes to L0586 when the exempt slot is
                                        // positive.
                                        L0758 += reg[12] - reg[10] + 1;
                                        L0759 += (lmatriz2[5]);
                                        L0563 += (lmatriz2[3] + lmatriz2[10] - lmatriz2[2]);
                                        if (lmatriz2[3] > 0)
                                        {
                                            L0586 += reg[12] - reg[10] + 1; 
                                            L0142 += lmatriz2[3];
                                        }
                                    }
                                    if (DocSii.SiNotaDebito(reg[0].ToString()))
                                    {
                                        L0512 += 1;
                                        L0513 += (reg[2]);
                                        L0563 += reg[4] - reg[2];
                                    }
                                    if (DocSii.SiNotaCred(reg[0].ToString()))
                                    {
                                        // The sign is set only here, after the earlier blocks, so
                                        // the sign-dependent sum it affects is L0126 below. The
                                        // credit-note amounts in this block use explicit
                                        // subtraction instead.
                                        reg[3] = -1;
                                        L0509 += 1;
                                        L0510 += (reg[2]);
                                        L0563 -= (reg[4] - reg[2]);
                                    }
                                    if (DocSii.SiFacturaCompra(reg[0].ToString()))
                                    {
                                        L0516 += 1;
                                        L0517 += (reg[2] - reg[5]);
                                    }

                                    // Any nonzero Fac65Cons adds to L0126 with the row sign.
                                    // Example: 200 on a credit note lowers L0126 by 200.
                                    if (reg[5] != 0)
                                    {
                                        L0126 += (reg[5] * reg[3]);
                                    }

                                    // Same tax-column rule as purchases, but into the sales
                                    // fields. Invoices spread by column, and debit or credit notes
                                    // add the five-column sum to L0545 or L0546.
                                    if (LCls.Totmatriz(lmatriz) != 0)
                                    {
                                        if (DocSii.SiFactura(reg[0].ToString()))
                                        {
                                            L0577 += lmatriz[0];
                                            L0032 += lmatriz[1];
                                            L0150 += lmatriz[2];
                                            L0146 += lmatriz[3];
                                            L0752 += lmatriz[4];
                                        }
                                        if (DocSii.SiNotaDebito(reg[0].ToString()))
                                        {
                                            L0545 += lmatriz[0] + lmatriz[1] + lmatriz[2] + lmatriz[3] + lmatriz[4];
                                        }
                                        if (DocSii.SiNotaCred(reg[0].ToString()))
                                        {
                                            L0546 += lmatriz[0] + lmatriz[1] + lmatriz[2] + lmatriz[3] + lmatriz[4];
                                        }
                                    }
                            }

                        }
                        if (Grabar) { Graba("Ventas"); }
                        break;


                    // Sums one retention column per row of "Encabezamiento" into L0151, replacing
                    // any earlier value. Unparseable cells count as 0.
                    case "Honorarios":
                        L0151 = 0;
                        T = Ds.Tables["Encabezamiento"];
                        
                        for (int i= 0; i < T.Rows.Count; i++)
                        {
                            if (DBF){
                                reg[0] = 0;
                                Int64.TryParse(T.Rows[i]["RERETEN"].ToString(), out reg[0]);
                                L0151 += reg[0];
                            }
                            else {
                                reg[0] = 0;
                                Int64.TryParse(T.Rows[i]["FacRetenc"].ToString(), out reg[0]);
                                L0151 += reg[0];
                            }
                        }
                        if(Grabar){Graba("Honorarios");}
                        break;

                    case "Sueldos":

                        L0048 = 0;

                        // Payroll uses the "Detalle" table, unlike the other books, and sums
                        // DIMPTO or ImptoUnico into L0048.
                        T = Ds.Tables["Detalle"];
                        for (int i = 0; i < T.Rows.Count; i++)
                        {
                            if (DBF)
                            {
                                reg[0] = 0;
                                Int64.TryParse(T.Rows[i]["DIMPTO"].ToString(), out reg[0]);
                                L0048 += reg[0];
                            }
                            else 
                            {
                                reg[0] = 0;
                                Int64.TryParse(T.Rows[i]["ImptoUnico"].ToString(), out reg[0]);
                                L0048 += reg[0];
                            }
                        }
                        if (Grabar) { Graba("Sueldos"); }
                        break;

                }
            }

    


        /// <summary>
        /// Splits boleta amounts. The gross after removing EXBOL, plus INFMIN, is divided by PIV[1]
        /// into a rounded quotient (slot 4) and its remainder (slot 5). TBK gets the same split
        /// into slots 7 and 8. Slots 1 and 2 are the summed quotients and remainders, slot 3 the
        /// summed exempt parts, and slot 10 the gross total. A PIV[1] of 0 makes the conversion
        /// throw.
        /// </summary>
        private Int64[] Ttbol(Int64 BOL, Int64 INFMIN, Int64 TBK, Int64 EXBOL, Int64 EXTBK, double[] PIV, string Cual)
        {
            Int64[] ltt = new Int64[11];
           
            BOL -= EXBOL;

            // Long divided by double gives a double, and Convert.ToInt64 rounds it to nearest with
            // ties to even. Example: 12,500 divided by 1.25 gives 10,000 and remainder 2,500.
            ltt[4] = Convert.ToInt64((BOL + INFMIN) / PIV[1]);
            ltt[7] = Convert.ToInt64(TBK / PIV[1]);
            // The remainder is taken by subtraction, so quotient plus remainder always equals the
            // amount that was divided, whatever the rounding.
            ltt[5] = BOL + INFMIN - ltt[4];
            ltt[8] = TBK - ltt[7];
            ltt[1] = ltt[4] + ltt[7];
            ltt[2] = ltt[5] + ltt[8];
            ltt[6] = EXBOL;
            ltt[9] = EXTBK;
            ltt[3] = ltt[6] + ltt[9];
            ltt[10] = BOL + INFMIN + TBK;

            return ltt;
        }

        /// <summary>
        /// Loads one book for the current key and mode: ClassFacturas for "Compras" and "Ventas",
        /// ClassHonorarios for "Honorarios", ClassPersonalW for "Sueldos". Any other name returns
        /// an empty DataSet.
        /// </summary>
        public DataSet RecLibro(String Cual)
        {
            DataTable Dts = new DataTable();
            DataTable Dhn = new DataTable();
            DataSet ds = new DataSet();

            ClassBaseDatos lBd = new ClassBaseDatos();
           

            ClassFacturas Cfv = new ClassFacturas(IvaEmpresa.ToString(), IvaMes.ToString(), IvaAño.ToString(), Cual, DBF);
            ClassHonorarios CH;
           
            switch (Cual)
            { 
                case "Compras":
                    Cfv = new ClassFacturas(IvaEmpresa.ToString(), IvaMes.ToString(), IvaAño.ToString(), Cual, DBF);
                    ds = Cfv.RecupArchivos(Cual, IvaMes.ToString(), IvaAño.ToString(), DBF);
                    break;

                case "Ventas":
                    Cfv = new ClassFacturas(IvaEmpresa.ToString(), IvaMes.ToString(), IvaAño.ToString(), Cual, DBF);
                    ds = Cfv.RecupArchivos(Cual, IvaMes.ToString(), IvaAño.ToString(), DBF);
                    break;

                case "Honorarios":
                    CH = new ClassHonorarios(IvaEmpresa.ToString(), IvaMes.ToString(), IvaAño.ToString(), DBF);
                    ds = CH.RecupArchivos(Cual, IvaMes.ToString(), IvaAño.ToString(), DBF);
                    break;

                case "Sueldos":
                    // Payroll takes the company key as a number rather than a string and returns
                    // everything from RecuperaToda.
                    ClassPersonalW W = new ClassPersonalW(IvaEmpresa, IvaMes.ToString(), IvaAño.ToString());
                    ds = W.RecuperaToda(DBF);
                    break;
            }
            return ds;
        }
        #endregion

        #region declaracion del iva en pantalla

        /// <summary>
        /// Builds the declaration as a table of form rows. Each row holds a line number, a label, a
        /// count code and count, an amount code and amount, and a sign. Reverso selects the front
        /// (rows 1 to 66) or the back (67 to 120 with section headers). SoloConMontos removes rows
        /// whose two values are both zero.
        /// </summary>
        public DataSet FormIva(Boolean Reverso, Boolean SoloConMontos)
        {

            DataTable T = new DataTable();
            string[,] MsXml = new string[1, 0];
            Int64[] reg = new Int64[2];
            Int32 Y;
            
            // Reloads the stored row first, so values computed or set in memory but not saved are
            // replaced by the database values, and totals are shown as stored without rerunning
            // Totaliza.
            Recupera();
            T.Columns.Add("Lin", typeof(int));
            T.Columns.Add("Desc", typeof(string));
            T.Columns.Add("Cod1", typeof(int));
            T.Columns.Add("Monto1", typeof(Int64));
            T.Columns.Add("Cod2", typeof(int));
            T.Columns.Add("Monto2", typeof(Int64));
            T.Columns.Add("Sig", typeof(string));
         

            if (!Reverso)
            {
                // Each row pairs a count field code and value with an amount field code and value.
                // A 0 code with a 0 value means the row has only one of the two.
                T.Rows.Add(new object[] {1, "Exportaciones",585,L0585,20,L0020,""});
                T.Rows.Add(new object[] {2, "Ventas Exentas del Giro",586,L0586,142,L0142,""});
                T.Rows.Add(new object[] {3, "Vtas.MargenComercializacion",731,L0731,732,L0732,""});
                T.Rows.Add(new object[] {4, "Ventas Exentas no son del Giro",714,L0714,715,L0715,""});
                T.Rows.Add(new object[] {5, "Fact. Compra c/Ret.Total",515,L0515,587,L0587,""});
                T.Rows.Add(new object[] {6, "Fact. Compra c/Ret.Parcial",0,0,720,L0720,""});
                T.Rows.Add(new object[] {7, "Fact. Venta y Serv. emitidas",503,L0503,502,L0502,"+"});
                T.Rows.Add(new object[] {8, "Fact. Venta Bs. Inmuebles",763,L0763,764,L0764,"+"});
                T.Rows.Add(new object[] {9, "Fact.y Nd.no son del giro",716,L0716,717,L0717,"+"});
                T.Rows.Add(new object[] {10, "Boletas",110,L0110,111,L0111,"+"});
                T.Rows.Add(new object[] {11, "Comp. medios electronicos",758,L0758,759,L0759,"+"});
                T.Rows.Add(new object[] {12, "Notas de Débito",512,L0512,513,L0513,"+"});
                T.Rows.Add(new object[] {13, "Notas de Crédito",509,L0509,510,L0510,"-"});
                T.Rows.Add(new object[] {14, "Notas de Crédito vales máquina",708,L0708,709,L0709,"-"});
                T.Rows.Add(new object[] {15, "Notas de Crédito no son del giro",733,L0733,734,L0734,"-"});
                T.Rows.Add(new object[] {16, "Fact.Compra con ret. parcial",516,L0516,517,L0517,"+"});
                T.Rows.Add(new object[] {17, "Liquidacion de Factura",500,L0500,501,L0501,"+"});
                T.Rows.Add(new object[] {18, "Adiciones al Débito",0,0,154,L0154,"+"});
                T.Rows.Add(new object[] {19, "Restituc. Adic. Art. 27",0, 0,518,L0518,"+"});
                T.Rows.Add(new object[] {20, "Reint.I.T.E.y arrdo.Bs.R.Amoblados",0, 0,713,L0713,"+"});
                T.Rows.Add(new object[] {21, "Ad.Debito Especifico",0, 0,741,L0741,"+"});
                T.Rows.Add(new object[] {22, "TOTAL DEBITOS",0, 0,538,L0538,"="});
                T.Rows.Add(new object[] {23, "Iva Doc.Electr. Recibidos",511, L0511,514,L0514,""});
                T.Rows.Add(new object[] {24, "Compras s/c Internas afectas",564,L0564,521,L0521,""});
                T.Rows.Add(new object[] {25, "Compras s/c Importaciones",566,L0566,560,L0560,""});
                T.Rows.Add(new object[] {26, "Compras s/c Internas exentas",584,L0584,562,L0562,""});
                T.Rows.Add(new object[] {27, "Facturas Recibidas y fc. Emitidas",519,L0519,520,L0520,"+"});
                T.Rows.Add(new object[] {28, "Facturas supermercados",761,L0761,762,L0762,"+"});
                T.Rows.Add(new object[] {29, "Facturas Compras Bs.Raices",765,L0765,766,L0766,"+"});
                T.Rows.Add(new object[] {30, "Facturas ACtivo Fijo",524,L0524,525,L0525,"+"});
                T.Rows.Add(new object[] {31, "Notas de Crédito",527,L0527,528,L0528,"-"});
                T.Rows.Add(new object[] {32, "Notas de Débito",531,L0531,532,L0532,"+"});
                T.Rows.Add(new object[] {33, "Decl. Ingreso del giro",534,L0534,535,L0535,"+"});
                T.Rows.Add(new object[] {34, "Decl. Ingreso del Activo Fijo",536,L0536,553,L0553,"+"});
                T.Rows.Add(new object[] {35, "Remanente Crédito anterior",0,0,504,L0504,"+"});
                T.Rows.Add(new object[] {36, "Devoluc. solicitada exportadores",0,0,593,L0593,"-"});
                T.Rows.Add(new object[] {37, "Devoluc. solicitada Activo Fijo",0,0,594,L0594,"-"});
                T.Rows.Add(new object[] {38, "Certif. imputac. activo fijo",0,0,592,L0592,"-"});
                T.Rows.Add(new object[] {39, "Devoluc. Solicitada cambio sujeto",0,0,539,L0539,"-"});
                T.Rows.Add(new object[] {40, "Devoluc. Solicitada I.esp.gen.el",0,0,718,L0718,"-"});
                T.Rows.Add(new object[] {41, "Reintegro devol indebida export",0,0,164,L0164,"+"});
                T.Rows.Add(new object[] {42, "Rec. Impto.Espec",730,L0730,127,L0127,"+"});
                T.Rows.Add(new object[] {43, "Rec. Impto.Espec. Trans",729,L0729,544,L0544,"+"});
                T.Rows.Add(new object[] {44, "Credito Zona Franca",0,0,523,L0523,"+"});
                T.Rows.Add(new object[] {45, "Credito Impto.timbres estampillas",0,0,712,L0712,"+"});
                T.Rows.Add(new object[] {46, "Credito iva restituido sin resid.",0,0,757,L0757,"+"});
                T.Rows.Add(new object[] {47, "TOTAL CREDITOS",0,0,537,L0537,"+"});
                T.Rows.Add(new object[] {48, "Remanente Mes sigte.",77,L0077,89,L0089,"+"});
                T.Rows.Add(new object[] {49, "Restitución devolucion",0,0,760,L0760,"+"});
                T.Rows.Add(new object[] {50, "Ret.impto-.1ra cat.rta.Cap.Mobilizrios",0,0,50,L0050,"+"});
                T.Rows.Add(new object[] {51, "Retención impto.unico sueldos",0,0,48,L0048,"+"});
                T.Rows.Add(new object[] {52, "Retención Impto.honorarios 10%",0,0,151,L0151,"+"});
                T.Rows.Add(new object[] {53, "Retención Impto.art- 48",0,0,153,L0153,"+"});
                T.Rows.Add(new object[] {54, "Retención suplementeros 10%",0,0,54,L0054,"+"});
                T.Rows.Add(new object[] {55, "Retención compra prod. mineros",0,0,56,L0056,"+"});
                T.Rows.Add(new object[] {56, "Retención Seguros dotales",0,0,588,L0588,"+"});
                T.Rows.Add(new object[] {57, "Retención retiros apv",0,0,589,L0589,"+"});
                // The rate is formatted with "n2", so the label depends on the current culture's
                // number format.
                T.Rows.Add(new object[] {58, "Ppm 1ra.Categoria " + L0115.ToString ("n2") + "%",563,L0563,62,L0062,"+"});
                T.Rows.Add(new object[] {59, "Ppm mineros " + L0542.ToString ("n2") + "%",120,L0120,123,L0123,"+"});
                T.Rows.Add(new object[] {60, "Ppm Explotador minero " + L0702.ToString ("n2") + "%",701,L0701,703,L0703,"+"});
                T.Rows.Add(new object[] {61, "Ppm Transportistas renta presunta tasa 0,3% ",0,0,66,L0066,"+"});
                T.Rows.Add(new object[] {63, "Ppm 2da. cat. art 84",0,0,152,L0152,"+"});
                T.Rows.Add(new object[] {64, "Ppm Taller artesanal",0,0,70,L0070,"+"});
                T.Rows.Add(new object[] {65, "Sub.Total impto.det anverso",0,0,595,L0595,"+"});
                T.Rows.Add(new object[] {66, "TOTAL A PAGAR",0,0,91,L0091,"+"});
                // Header rows also have both values at 0, so they are removed along with the empty
                // lines.
                if (SoloConMontos)
                {
                    for (Y = 0; Y < T.Rows.Count; Y++)
                    {
                        reg[0] = 0;
                        reg[1] = 0;

                        Int64.TryParse(T.Rows[Y]["Monto2"].ToString(), out reg[0]);
                        Int64.TryParse(T.Rows[Y]["Monto1"].ToString(), out reg[1]);

                        if (reg[0] == 0 && reg[1] == 0)
                        {
                            // The rows are still in the Added state, so Delete removes them from
                            // the collection at once. The index is stepped back so the row that
                            // slid into this position is checked next.
                            T.Rows[Y].Delete();
                            Y--;
                        }
                    }
                    // Commits the deletions and leaves every remaining row Unchanged.
                    T.AcceptChanges();
                }

            }
            else
            {
                T.Rows.Add(new object[] {67, "Trib.simpl Ventas periodo",529,L0529,0,0,""});
                T.Rows.Add(new object[] {68, "Trib.simpl Cred.periodo",530,L0530,0,0,""});
                T.Rows.Add(new object[] {69, "Iva Determ Trib.Simplif",0,0,409,L0409,"+"});
                T.Rows.Add(new object[] {0, "Impto.adicional art. 37",0,0,0,0,""});
                T.Rows.Add(new object[] {70, "Letras e),h),i),l) (tasa 15%)", 0,0,522,L0522,"+"});
                T.Rows.Add(new object[] {71, "Letras j) (tasa 50%)",0,0,526,L0526,"+"});
                T.Rows.Add(new object[] {72, "Debito I.ad.art 37 Letras a,b,c(tasa 15%)",113,L0113,0,0,"+"});
                T.Rows.Add(new object[] {73, "Cred.Impto adic art 37",28,L0028,0,0,"-"});
                T.Rows.Add(new object[] {74, "Monto reintegro dev.indeb",548,L0548,0,0,"-"});
                T.Rows.Add(new object[] {75, "Rem.Cr. mes anterior dl 825",540,L0540,0,0,"-"});
                T.Rows.Add(new object[] {76, "Dev. Art. 36 impto adic",541,L0541,0,0,"+"});
                T.Rows.Add(new object[] {77, "Rem. Cr- O Impto. determ",549,L0549,550,L0550,"+"});
                T.Rows.Add(new object[] {0, "Impto.adicional art. 42, DEBITOS",0,0,0,0,""});
                T.Rows.Add(new object[] {78, "Pisco, Licores wisky (tasa 31,5%)",0,0,577,L0577,"+"});
                T.Rows.Add(new object[] {79, "Vinos,Champaña,Chjichas (tasa 20,5%)",0,0,32,L0032,"+"});
                T.Rows.Add(new object[] {80, "Cervezas (tasa 20,5%)",0,0,150,L0150,"+"});
                T.Rows.Add(new object[] {81, "Bebidas analcoholicas (tASA 10%)",0,0,146,L0146,"+"});
                T.Rows.Add(new object[] {82, "Bebidas analcoholicas elev. cont azucar (tasa 18%)",0,0,752,L0752,"+"});
                T.Rows.Add(new object[] {83, "Notas de debito emitidas",0,0,545,L0545,"+"});
                T.Rows.Add(new object[] {84, "Notas credito emitidas por facturas",0,0,546,L0546,"-"});
                T.Rows.Add(new object[] {85, "Notas credito emitidas vales maquina",0,0,710,L0710,"-"});
                T.Rows.Add(new object[] {86, "Total Debitos art. 42 dl 825",0,0,602,L0602,"="});
                T.Rows.Add(new object[] {0, "                             CREDITOS",0,0,0,0,""});
                T.Rows.Add(new object[] {87, "Pisco, Licores wisky (tasa 31,5%)",575,L0575,576,L0576, "+"});
                T.Rows.Add(new object[] {88, "Vinos,Champaña,Chjichas (tasa 20,5%)", 574,L0574,33,L0033,"+"});
                T.Rows.Add(new object[] {89, "Cervezas (tasa 20,5%)", 580,L0580,149,L0149, "+"});
                T.Rows.Add(new object[] {90, "Bebidas analcoholicas (tASA 10%)",582,L0582,85,L0085, "+"});
                T.Rows.Add(new object[] {91, "Bebidas analcoholicas elev. cont azucar (tasa 18%)", 753,L0753,754,L0754, "+"});
                T.Rows.Add(new object[] {92, "Notas de debito emitidas", 0,0,551,L0551, "+"});
                T.Rows.Add(new object[] {93, "Notas credito emitidas por facturas",0,0,559,L0559,"-"});
                T.Rows.Add(new object[] {94, "Rem . cred mes ant.",0,0,508,L0508,"+"});
                T.Rows.Add(new object[] {95, "Devol. art. 36 ",0,0,533,L0533,"-"});
                T.Rows.Add(new object[] {96, "Monto reintegro devoluciones",0,0,552,L0552,"+"});
                T.Rows.Add(new object[] {97, "Total creditos art 42 dl 825",0,0,603,L0603,"="});
                T.Rows.Add(new object[] {98, "Remanente o impto determ art 42",507,L0507,506,L0506,"+"});
                T.Rows.Add(new object[] {0, "Anticipo cambio sujeto (contrib. retenidos)", 0,0,0,0,""});
                T.Rows.Add(new object[] {99, "Iva anticipado del periodo", 556,L0556,0,0,"+"});
                T.Rows.Add(new object[] {100, "Rem. mes anterior",557,L0557,0,0,"+"});
                T.Rows.Add(new object[] {101, "Devol. mes anterior",558,L0558,0,0,"-"});
                T.Rows.Add(new object[] {102, "Total de anticipo",543,L0543,0,0,"="});
                T.Rows.Add(new object[] {103, "Reman. o anticipo a imputar",573, L0573,598,L0598,"-"});
                T.Rows.Add(new object[] {0, "Anticipo cambio sujeto (contrib. retenedor)",0,0,0,0,""});
                T.Rows.Add(new object[] {104, "Iva total retenido",39,L0039,0,0,"+"});
                T.Rows.Add(new object[] {105, "Iva parcial retenido ",554,L0554,0,0,"+"});
                T.Rows.Add(new object[] {106, "Iva retenido por nc. emitidas",736,L0736,0,0,"-"});
                T.Rows.Add(new object[] {107, "Retencio margen comercializacion",597,L0597,0,0,"+"});
                T.Rows.Add(new object[] {108, "Retencion anticipo cambio sujeto",555, L0555,596,L0596,"+"});
                T.Rows.Add(new object[] {0, "Creditos especiales",0,0,0,0,""});
                T.Rows.Add(new object[] {109, "Cr.sist.solares termicos",725,L0725,727,L0727,"-"});
                T.Rows.Add(new object[] {110, "Imput pago patentes agua",704,L0704,706,L0706,"-"});
                T.Rows.Add(new object[] {111, "Cotiz.adic. ley 18566",160,L0160,570,L0570,"-"});
                T.Rows.Add(new object[] {112, "Cr.Esp.emp.constructoras",126,L0126,571,L0571,"-"});
                T.Rows.Add(new object[] {113, "Rec. peajes transp.",572,L0572,590,L0590,"-"});
                T.Rows.Add(new object[] {115, "Total determinado",0,0,547,L0547,"="});
                T.Rows.Add(new object[] {0, "Rem. Creditos especiales",0,0,0,0,""});
                // The "#" sign marks the carry-forward rows that Totaliza fills when L0547 is not
                // positive.
                T.Rows.Add(new object[] {116, "Rem. Cr.sist.solares termicos",728,L0728,0,0,"#"});
                T.Rows.Add(new object[] {117, "Rem. Imput pago patentes agua",707,L0707,0,0,"#"});
                T.Rows.Add(new object[] {118, "Rem. Cotiz.adic. ley 18566",73,L0073,0,0,"#"});
                T.Rows.Add(new object[] {119, "Rem. Cr.Esp.emp.constructoras",130,L0130,0,0,"#"});
                T.Rows.Add(new object[] {120, "Rem. Rec. peajes transp.",591, L0591,0,0,"#"});


                if (SoloConMontos)
                {
                    for (Y = 0; Y < T.Rows.Count; Y++)
                    {
                        reg[0] = 0;
                        reg[1] = 0;

                        Int64.TryParse(T.Rows[Y]["Monto2"].ToString(), out reg[0]);
                        Int64.TryParse(T.Rows[Y]["Monto1"].ToString(), out reg[1]);

                        if (reg[0] == 0 && reg[1] == 0)
                        {
                            T.Rows[Y].Delete();
                            Y--;
                        }
                    }
                    T.AcceptChanges();
                }
            
            }

            DataSet  DS = new DataSet();
            T.TableName = "IvaDetalle";
            DS.Tables.Add(T);
            return DS;
        }

        #endregion


        #region Generales
        /// <summary>
        /// Saves the column list that ISqlStr returns for Cual. ExisteRegistro runs first so that
        /// SqlGraba gets the INSERT or UPDATE choice and the matching WHERE text. Returns the
        /// result of ClassBaseDatos.Graba.
        /// </summary>
        public Boolean Graba(string Cual)
        {
            Boolean Ok = true;
            Subruti LSub = new Subruti();
            ExisteRegistro();

            ClassBaseDatos lbd = new ClassBaseDatos();
            Ok = lbd.Graba(LSub.SqlGraba(Tabla, ISqlStr(Cual), InsUpd, Were, true));
            return Ok;
        }
        /// <summary>
        /// Deletes the row for the current key and returns false when EliminaRegistro reports
        /// failure.
        /// </summary>
        public Boolean Elimina()
        {
            Boolean lOk = true;
            ClassBaseDatos lBd = new ClassBaseDatos();
            if (!lBd.EliminaRegistro(Tabla, DevuelveWere())) { lOk = false; } 
            return lOk;
        }
        /// <summary>
        /// Writes one numeric column for an existing row and then recomputes and saves the totals.
        /// Returns false without touching the database when the row is missing or the code is not
        /// digits.
        /// </summary>
        public Boolean GrabaCampo(string Campo, Int64 Monto)
        {
            Boolean Ok = false;
            Subruti LSub = new Subruti();
            if (ExisteRegistro())
            {

                // Normalises the code to L plus four digits. "77" becomes L0077, "593" becomes
                // L0593, and "1077" stays L1077.
                Campo = "L" + Campo.Trim().PadLeft(4, '0');
                // Anything other than L followed by digits is rejected here, for example "5a",
                // which becomes L005a. This check keeps the column name in the UPDATE text to
                // digits only.
                if (!System.Text.RegularExpressions.Regex.IsMatch(Campo, "^L[0-9]+$")) { return false; }
                ClassBaseDatos lbd = new ClassBaseDatos();
                StringBuilder Sb;
                // Were was just set by ExisteRegistro. Example: "593" and 12,000 produce "update
                // Ivas set L0593=12000" followed by the key filter.
                Sb = new StringBuilder("update " + Tabla + " set " + Campo + "=" + Monto);
                Sb.Append(Were);
                Ok = lbd.Graba(Sb.ToString());
                // After a successful update, the row is reloaded and Totaliza recomputes the
                // derived lines, so the new value flows into L0537, L0091 and the rest, which
                // Totaliza then saves.
                if (Ok) { Recupera(); Totaliza(); }
            }
            return Ok;
        }
      



        /// <summary>
        /// Inserts the full Registro column list once the key is complete and no row exists. It is
        /// called from each key setter.
        /// </summary>
        private void CreaRegistro()
        {
            if (IvaEmpresa > 0 && IvaMes > 0 && IvaAño > 0) 
            {
                if (!ExisteRegistro())
                {
                    Graba("Registro");
                }
            }
        }
        private Boolean ExisteRegistro()
        {
            Boolean Ok = false;
            ClassBaseDatos lBd = new ClassBaseDatos();
            // The existence test is a COUNT(*) over the key filter. The branches below leave
            // InsUpd and Were consistent with its result for the next write.
            Ok = lBd.ExisteRegistro(("SELECT COUNT(*) FROM " + Tabla + DevuelveWere()));
            if (Ok)
            {
                // For an existing row, later writes become UPDATEs filtered by the key. Otherwise
                // Were is cleared and the write is an INSERT.
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = DevuelveWere();
            }
            else { InsUpd = TipoGrabacion.INSERT.ToString(); Were = ""; }
            return Ok;
        }
        /// <summary>
        /// Builds the key filter from the three key fields. Werep builds the same filter with
        /// different spacing and also stores it.
        /// </summary>
        private string DevuelveWere()
        {
            StringBuilder Sb = new StringBuilder(" WHERE IvaEmpresa=" + IvaEmpresa);
            Sb.Append(" and  IvaAño=" + IvaAño);
            Sb.Append(" and IvaMes=" + IvaMes);
            return Sb.ToString();
        }
        /// <summary>
        /// Returns rows of name, value text and a type from Subruti.CampoTipo for each column in
        /// the chosen group. The array height must equal the number of rows filled in each case. An
        /// unknown Cual gives a 1×0 array.
        /// </summary>
        private string[,] ISqlStr(string Cual)
        {
            string[,] MsXml = new string[1, 0];
            Subruti LCls = new Subruti();
            switch (Cual)
            {
                case "Compras":
                    // Sized for the 52 Compras columns, indices 0 to 51. Adding a column means
                    // enlarging this size as well.
                    MsXml = new string[42 + 10, 3];

                    MsXml[0, 0] = "L0511";
                    MsXml[0, 1] = L0511.ToString();
                    MsXml[0, 2] = LCls.CampoTipo(L0511.GetType().ToString());

                    MsXml[1, 0] = "L0514";
                    MsXml[1, 1] = L0514.ToString();
                    MsXml[1, 2] = LCls.CampoTipo(L0514.GetType().ToString());

                    MsXml[2, 0] = "L0564";
                    MsXml[2, 1] = L0564.ToString();
                    MsXml[2, 2] = LCls.CampoTipo(L0564.GetType().ToString());

                    MsXml[3, 0] = "L0521";
                    MsXml[3, 1] = L0521.ToString();
                    MsXml[3, 2] = LCls.CampoTipo(L0521.GetType().ToString());

                    MsXml[4, 0] = "L0566";
                    MsXml[4, 1] = L0566.ToString();
                    MsXml[4, 2] = LCls.CampoTipo(L0566.GetType().ToString());

                    MsXml[5, 0] = "L0560";
                    MsXml[5, 1] = L0560.ToString();
                    MsXml[5, 2] = LCls.CampoTipo(L0560.GetType().ToString());

                    MsXml[6, 0] = "L0584";
                    MsXml[6, 1] = L0584.ToString();
                    MsXml[6, 2] = LCls.CampoTipo(L0584.GetType().ToString());

                    MsXml[7, 0] = "L0562";
                    MsXml[7, 1] = L0562.ToString();
                    MsXml[7, 2] = LCls.CampoTipo(L0562.GetType().ToString());

                    MsXml[8, 0] = "L0519";
                    MsXml[8, 1] = L0519.ToString();
                    MsXml[8, 2] = LCls.CampoTipo(L0519.GetType().ToString());

                    MsXml[9, 0] = "L0520";
                    MsXml[9, 1] = L0520.ToString();
                    MsXml[9, 2] = LCls.CampoTipo(L0520.GetType().ToString());

                    MsXml[10, 0] = "L0761";
                    MsXml[10, 1] = L0761.ToString();
                    MsXml[10, 2] = LCls.CampoTipo(L0761.GetType().ToString());

                    MsXml[11, 0] = "L0762";
                    MsXml[11, 1] = L0762.ToString();
                    MsXml[11, 2] = LCls.CampoTipo(L0762.GetType().ToString());

                    MsXml[12, 0] = "L0765";
                    MsXml[12, 1] = L0765.ToString();
                    MsXml[12, 2] = LCls.CampoTipo(L0765.GetType().ToString());

                    MsXml[13, 0] = "L0766";
                    MsXml[13, 1] = L0766.ToString();
                    MsXml[13, 2] = LCls.CampoTipo(L0766.GetType().ToString());

                    MsXml[14, 0] = "L0524";
                    MsXml[14, 1] = L0524.ToString();
                    MsXml[14, 2] = LCls.CampoTipo(L0524.GetType().ToString());

                    MsXml[15, 0] = "L0525";
                    MsXml[15, 1] = L0525.ToString();
                    MsXml[15, 2] = LCls.CampoTipo(L0525.GetType().ToString());

                    MsXml[16, 0] = "L0527";
                    MsXml[16, 1] = L0527.ToString();
                    MsXml[16, 2] = LCls.CampoTipo(L0527.GetType().ToString());

                    MsXml[17, 0] = "L0528";
                    MsXml[17, 1] = L0528.ToString();
                    MsXml[17, 2] = LCls.CampoTipo(L0528.GetType().ToString());

                    MsXml[18, 0] = "L0531";
                    MsXml[18, 1] = L0531.ToString();
                    MsXml[18, 2] = LCls.CampoTipo(L0531.GetType().ToString());

                    MsXml[19, 0] = "L0532";
                    MsXml[19, 1] = L0532.ToString();
                    MsXml[19, 2] = LCls.CampoTipo(L0532.GetType().ToString());

                    MsXml[20, 0] = "L0534";
                    MsXml[20, 1] = L0534.ToString();
                    MsXml[20, 2] = LCls.CampoTipo(L0534.GetType().ToString());

                    MsXml[21, 0] = "L0535";
                    MsXml[21, 1] = L0535.ToString();
                    MsXml[21, 2] = LCls.CampoTipo(L0535.GetType().ToString());

                    MsXml[22, 0] = "L0536";
                    MsXml[22, 1] = L0536.ToString();
                    MsXml[22, 2] = LCls.CampoTipo(L0536.GetType().ToString());

                    MsXml[23, 0] = "L0553";
                    MsXml[23, 1] = L0553.ToString();
                    MsXml[23, 2] = LCls.CampoTipo(L0553.GetType().ToString());

                    MsXml[24, 0] = "L0504";
                    MsXml[24, 1] = L0504.ToString();
                    MsXml[24, 2] = LCls.CampoTipo(L0504.GetType().ToString());

                    MsXml[25, 0] = "L0593";
                    MsXml[25, 1] = L0593.ToString();
                    MsXml[25, 2] = LCls.CampoTipo(L0593.GetType().ToString());

                     MsXml[26,0]="L0594";
                     MsXml[26,1]=L0594.ToString();
                     MsXml[26, 2] = LCls.CampoTipo(L0594.GetType().ToString());

                     MsXml[27,0]="L0592";
                     MsXml[27,1]=L0592.ToString();
                     MsXml[27, 2] = LCls.CampoTipo(L0592.GetType().ToString());

                     MsXml[28,0]="L0539";
                     MsXml[28,1]=L0539.ToString();
                     MsXml[28, 2] = LCls.CampoTipo(L0539.GetType().ToString());

                     MsXml[29,0]="L0718";
                     MsXml[29,1]=L0718.ToString();
                     MsXml[29, 2] = LCls.CampoTipo(L0718.GetType().ToString());

                     MsXml[30,0]="L0164";
                     MsXml[30,1]=L0164.ToString();
                      MsXml[30, 2] = LCls.CampoTipo(L0164.GetType().ToString());

                    MsXml[31,0]="L0730";
                    MsXml[31,1]=L0730.ToString();
                    MsXml[31, 2] = LCls.CampoTipo(L0730.GetType().ToString());

                    MsXml[32, 0] = "L0742";
                    MsXml[32, 1] = L0742.ToString();
                    MsXml[32, 2] = LCls.CampoTipo(L0742.GetType().ToString());

                    MsXml[33, 0] = "L0743";
                    MsXml[33, 1] = L0743.ToString();
                    MsXml[33, 2] = LCls.CampoTipo(L0743.GetType().ToString());

                    MsXml[34,0]="L0127";
                    MsXml[34, 1] = L0127.ToString();
                    MsXml[34, 2] = LCls.CampoTipo(L0127.GetType().ToString());

                    MsXml[35,0]="L0729";
                    MsXml[35, 1] = L0729.ToString();
                    MsXml[35, 2] = LCls.CampoTipo(L0729.GetType().ToString());

                    MsXml[36, 0] = "L0744";
                    MsXml[36, 1] = L0744.ToString();
                    MsXml[36, 2] = LCls.CampoTipo(L0744.GetType().ToString());

                    MsXml[37, 0] = "L0745";
                    MsXml[37, 1] = L0745.ToString();
                    MsXml[37, 2] = LCls.CampoTipo(L0745.GetType().ToString());

                    MsXml[38,0]="L0544";
                    MsXml[38, 1] = L0544.ToString();
                    MsXml[38, 2] = LCls.CampoTipo(L0544.GetType().ToString());

                    MsXml[39,0]="L0523";
                    MsXml[39, 1] = L0523.ToString();
                    MsXml[39, 2] = LCls.CampoTipo(L0523.GetType().ToString());

                    MsXml[40,0]="L0712";
                    MsXml[40, 1] = L0712.ToString();
                    MsXml[40, 2] = LCls.CampoTipo(L0712.GetType().ToString());

                    MsXml[41,0]="L0757";
                    MsXml[41, 1] = L0757.ToString();
                    MsXml[41, 2] = LCls.CampoTipo(L0757.GetType().ToString());
                    MsXml[42, 0] = "L0556";
                    MsXml[42, 1] = L0556.ToString();
                    MsXml[42, 2] = LCls.CampoTipo(L0556.GetType().ToString());
                    MsXml[43, 0] = "L0039";
                    MsXml[43, 1] = L0039.ToString();
                    MsXml[43, 2] = LCls.CampoTipo(L0039.GetType().ToString());
                    MsXml[44, 0] = "L0554";
                    MsXml[44, 1] = L0554.ToString();
                    MsXml[44, 2] = LCls.CampoTipo(L0554.GetType().ToString());
                    MsXml[45, 0] = "L0575";
                    MsXml[45, 1] = L0575.ToString();
                    MsXml[45, 2] = LCls.CampoTipo(L0575.GetType().ToString());
                    MsXml[46, 0] = "L0574";
                    MsXml[46, 1] = L0574.ToString();
                    MsXml[46, 2] = LCls.CampoTipo(L0574.GetType().ToString());
                    MsXml[47, 0] = "L0580";
                    MsXml[47, 1] = L0580.ToString();
                    MsXml[47, 2] = LCls.CampoTipo(L0580.GetType().ToString());
                    MsXml[48, 0] = "L0582";
                    MsXml[48, 1] = L0582.ToString();
                    MsXml[48, 2] = LCls.CampoTipo(L0582.GetType().ToString());
                    MsXml[49, 0] = "L0753";
                    MsXml[49, 1] = L0753.ToString();
                    MsXml[49, 2] = LCls.CampoTipo(L0753.GetType().ToString());
                    MsXml[50, 0] = "L0551";
                    MsXml[50, 1] = L0551.ToString();
                    MsXml[50, 2] = LCls.CampoTipo(L0551.GetType().ToString());
                    MsXml[51, 0] = "L0559";
                    MsXml[51, 1] = L0559.ToString();
                    MsXml[51, 2] = LCls.CampoTipo(L0559.GetType().ToString());
                    break;

                case "Ventas":
                    // Sized for the 49 Ventas columns, indices 0 to 48.
                    MsXml = new string[41 + 8, 3];

                    MsXml[0, 0] = "L0585";
                    MsXml[0, 1] = L0585.ToString();
                    MsXml[0, 2] = LCls.CampoTipo(L0585.GetType().ToString());

                    MsXml[1, 0] = "L0020";
                    MsXml[1, 1] = L0020.ToString();
                    MsXml[1, 2] = LCls.CampoTipo(L0020.GetType().ToString());

                    MsXml[2, 0] = "L0586";
                    MsXml[2, 1] = L0586.ToString();
                    MsXml[2, 2] = LCls.CampoTipo(L0586.GetType().ToString());

                    MsXml[3, 0] = "L0142";
                    MsXml[3, 1] = L0142.ToString();
                    MsXml[3, 2] = LCls.CampoTipo(L0142.GetType().ToString());

                    MsXml[4, 0] = "L0731";
                    MsXml[4, 1] = L0731.ToString();
                    MsXml[4, 2] = LCls.CampoTipo(L0731.GetType().ToString());

                    MsXml[5, 0] = "L0732";
                    MsXml[5, 1] = L0732.ToString();
                    MsXml[5, 2] = LCls.CampoTipo(L0732.GetType().ToString());

                    MsXml[6, 0] = "L0714";
                    MsXml[6, 1] = L0714.ToString();
                    MsXml[6, 2] = LCls.CampoTipo(L0714.GetType().ToString());

                    MsXml[7, 0] = "L0715";
                    MsXml[7, 1] = L0715.ToString();
                    MsXml[7, 2] = LCls.CampoTipo(L0715.GetType().ToString());

                    MsXml[8, 0] = "L0515";
                    MsXml[8, 1] = L0515.ToString();
                    MsXml[8, 2] = LCls.CampoTipo(L0515.GetType().ToString());

                    MsXml[9, 0] = "L0587";
                    MsXml[9, 1] = L0587.ToString();
                    MsXml[9, 2] = LCls.CampoTipo(L0587.GetType().ToString());

                    MsXml[10, 0] = "L0720";
                    MsXml[10, 1] = L0720.ToString();
                    MsXml[10, 2] = LCls.CampoTipo(L0720.GetType().ToString());

                    MsXml[11, 0] = "L0503";
                    MsXml[11, 1] = L0503.ToString();
                    MsXml[11, 2] = LCls.CampoTipo(L0503.GetType().ToString());

                    MsXml[12, 0] = "L0502";
                    MsXml[12, 1] = L0502.ToString();
                    MsXml[12, 2] = LCls.CampoTipo(L0502.GetType().ToString());

                    MsXml[13, 0] = "L0763";
                    MsXml[13, 1] = L0763.ToString();
                    MsXml[13, 2] = LCls.CampoTipo(L0763.GetType().ToString());

                    MsXml[14, 0] = "L0764";
                    MsXml[14, 1] = L0764.ToString();
                    MsXml[14, 2] = LCls.CampoTipo(L0764.GetType().ToString());

                    MsXml[15, 0] = "L0716";
                    MsXml[15, 1] = L0716.ToString();
                    MsXml[15, 2] = LCls.CampoTipo(L0716.GetType().ToString());

                    MsXml[16, 0] = "L0717";
                    MsXml[16, 1] = L0717.ToString();
                    MsXml[16, 2] = LCls.CampoTipo(L0717.GetType().ToString());

                    MsXml[17, 0] = "L0110";
                    MsXml[17, 1] = L0110.ToString();
                    MsXml[17, 2] = LCls.CampoTipo(L0110.GetType().ToString());

                    MsXml[18, 0] = "L0111";
                    MsXml[18, 1] = L0111.ToString();
                    MsXml[18, 2] = LCls.CampoTipo(L0111.GetType().ToString());

                    MsXml[19, 0] = "L0758";
                    MsXml[19, 1] = L0758.ToString();
                    MsXml[19, 2] = LCls.CampoTipo(L0758.GetType().ToString());

                    MsXml[20, 0] = "L0759";
                    MsXml[20, 1] = L0759.ToString();
                    MsXml[20, 2] = LCls.CampoTipo(L0759.GetType().ToString());

                    MsXml[21, 0] = "L0512";
                    MsXml[21, 1] = L0512.ToString();
                    MsXml[21, 2] = LCls.CampoTipo(L0512.GetType().ToString());

                    MsXml[22, 0] = "L0513";
                    MsXml[22, 1] = L0513.ToString();
                    MsXml[22, 2] = LCls.CampoTipo(L0513.GetType().ToString());

                    MsXml[23, 0] = "L0509";
                    MsXml[23, 1] = L0509.ToString();
                    MsXml[23, 2] = LCls.CampoTipo(L0509.GetType().ToString());

                    MsXml[24, 0] = "L0510";
                    MsXml[24, 1] = L0510.ToString();
                    MsXml[24, 2] = LCls.CampoTipo(L0510.GetType().ToString());

                    MsXml[25, 0] = "L0708";
                    MsXml[25, 1] = L0708.ToString();
                    MsXml[25, 2] = LCls.CampoTipo(L0708.GetType().ToString());

                    MsXml[26, 0] = "L0709";
                    MsXml[26, 1] = L0709.ToString();
                    MsXml[26, 2] = LCls.CampoTipo(L0709.GetType().ToString());

                    MsXml[27, 0] = "L0733";
                    MsXml[27, 1] = L0733.ToString();
                    MsXml[27, 2] = LCls.CampoTipo(L0733.GetType().ToString());

                    MsXml[28, 0] = "L0734";
                    MsXml[28, 1] = L0734.ToString();
                    MsXml[28, 2] = LCls.CampoTipo(L0734.GetType().ToString());

                    MsXml[29, 0] = "L0516";
                    MsXml[29, 1] = L0516.ToString();
                    MsXml[29, 2] = LCls.CampoTipo(L0516.GetType().ToString());

                    MsXml[30, 0] = "L0517";
                    MsXml[30, 1] = L0517.ToString();
                    MsXml[30, 2] = LCls.CampoTipo(L0517.GetType().ToString());

                    MsXml[31, 0] = "L0500";
                    MsXml[31, 1] = L0500.ToString();
                    MsXml[31, 2] = LCls.CampoTipo(L0500.GetType().ToString());

                    MsXml[32, 0] = "L0501";
                    MsXml[32, 1] = L0501.ToString();
                    MsXml[32, 2] = LCls.CampoTipo(L0501.GetType().ToString());

                    MsXml[33, 0] = "L0154";
                    MsXml[33, 1] = L0154.ToString();
                    MsXml[33, 2] = LCls.CampoTipo(L0154.GetType().ToString());

                    MsXml[34, 0] = "L0518";
                    MsXml[34, 1] = L0518.ToString();
                    MsXml[34, 2] = LCls.CampoTipo(L0518.GetType().ToString());

                    MsXml[35, 0] = "L0713";
                    MsXml[35, 1] = L0713.ToString();
                    MsXml[35, 2] = LCls.CampoTipo(L0713.GetType().ToString());

                    MsXml[36, 0] = "L0738";
                    MsXml[36, 1] = L0738.ToString();
                    MsXml[36, 2] = LCls.CampoTipo(L0738.GetType().ToString());

                    MsXml[37, 0] = "L0739";
                    MsXml[37, 1] = L0739.ToString();
                    MsXml[37, 2] = LCls.CampoTipo(L0739.GetType().ToString());

                    MsXml[38, 0] = "L0740";
                    MsXml[38, 1] = L0740.ToString();
                    MsXml[38, 2] = LCls.CampoTipo(L0740.GetType().ToString());

                    MsXml[39, 0] = "L0741";
                    MsXml[39, 1] = L0741.ToString();
                    MsXml[39, 2] = LCls.CampoTipo(L0741.GetType().ToString());

                    MsXml[40, 0] = "L0563";
                    MsXml[40, 1] = L0563.ToString();
                    MsXml[40, 2] = LCls.CampoTipo(L0563.GetType().ToString());
                    MsXml[41, 0] = "L0126";
                    MsXml[41, 1] = L0126.ToString();
                    MsXml[41, 2] = LCls.CampoTipo(L0126.GetType().ToString());
                    MsXml[42, 0] = "L0577";
                    MsXml[42, 1] = L0577.ToString();
                    MsXml[42, 2] = LCls.CampoTipo(L0577.GetType().ToString());
                    MsXml[43, 0] = "L0032";
                    MsXml[43, 1] = L0032.ToString();
                    MsXml[43, 2] = LCls.CampoTipo(L0032.GetType().ToString());
                    MsXml[44, 0] = "L0150";
                    MsXml[44, 1] = L0150.ToString();
                    MsXml[44, 2] = LCls.CampoTipo(L0150.GetType().ToString());
                    MsXml[45, 0] = "L0146";
                    MsXml[45, 1] = L0146.ToString();
                    MsXml[45, 2] = LCls.CampoTipo(L0146.GetType().ToString());
                    MsXml[46, 0] = "L0752";
                    MsXml[46, 1] = L0752.ToString();
                    MsXml[46, 2] = LCls.CampoTipo(L0752.GetType().ToString());
                    MsXml[47, 0] = "L0545";
                    MsXml[47, 1] = L0545.ToString();
                    MsXml[47, 2] = LCls.CampoTipo(L0545.GetType().ToString());
                    MsXml[48, 0] = "L0546";
                    MsXml[48, 1] = L0546.ToString();
                    MsXml[48, 2] = LCls.CampoTipo(L0546.GetType().ToString());
                    break;

                case "Sueldos":
                    // Payroll and fee writes each save a single column, so saving those books
                    // leaves every other column untouched.
                    MsXml = new string[1, 3];

                    MsXml[0, 0] = "L0048";
                    MsXml[0, 1] = L0048.ToString();
                    MsXml[0, 2] = LCls.CampoTipo(L0048.GetType().ToString());
                    break;

                case "Honorarios":
                    MsXml = new string[1, 3];

                    MsXml[0, 0] = "L0151";
                    MsXml[0, 1] = L0151.ToString();
                    MsXml[0, 2] = LCls.CampoTipo(L0151.GetType().ToString());
                    break;

                case "Totales":

                    // Exactly the 29 fields that Totaliza assigns, indices 0 to 28.
                    MsXml = new string[1+28, 3];

                    MsXml[0, 0] = "L0537";
                    MsXml[0, 1] = L0537.ToString();
                    MsXml[0, 2] = LCls.CampoTipo(L0537.GetType().ToString());

                    MsXml[1, 0] = "L0538";
                    MsXml[1, 1] = L0538.ToString();
                    MsXml[1, 2] = LCls.CampoTipo(L0538.GetType().ToString());

                    MsXml[2, 0] = "L0089";
                    MsXml[2, 1] = L0089.ToString();
                    MsXml[2, 2] = LCls.CampoTipo(L0089.GetType().ToString());

                    MsXml[3, 0] = "L0077";
                    MsXml[3, 1] = L0077.ToString();
                    MsXml[3, 2] = LCls.CampoTipo(L0077.GetType().ToString());

                    MsXml[4, 0] = "L0062";
                    MsXml[4, 1] = L0062.ToString();
                    MsXml[4, 2] = LCls.CampoTipo(L0062.GetType().ToString());

                    MsXml[5, 0] = "L0595";
                    MsXml[5, 1] = L0595.ToString();
                    MsXml[5, 2] = LCls.CampoTipo(L0595.GetType().ToString());

                    MsXml[6, 0] = "L0409";
                    MsXml[6, 1] = L0409.ToString();
                    MsXml[6, 2] = LCls.CampoTipo(L0409.GetType().ToString());

                    MsXml[7, 0] = "L0550";
                    MsXml[7, 1] = L0550.ToString();
                    MsXml[7, 2] = LCls.CampoTipo(L0550.GetType().ToString());

                    MsXml[8, 0] = "L0549";
                    MsXml[8, 1] = L0549.ToString();
                    MsXml[8, 2] = LCls.CampoTipo(L0549.GetType().ToString());

                    MsXml[9, 0] = "L0602";
                    MsXml[9, 1] = L0602.ToString();
                    MsXml[9, 2] = LCls.CampoTipo(L0602.GetType().ToString());

                    MsXml[10, 0] = "L0603";
                    MsXml[10, 1] = L0603.ToString();
                    MsXml[10, 2] = LCls.CampoTipo(L0603.GetType().ToString());

                    MsXml[11, 0] = "L0506";
                    MsXml[11, 1] = L0506.ToString();
                    MsXml[11, 2] = LCls.CampoTipo(L0506.GetType().ToString());

                    MsXml[12, 0] = "L0507";
                    MsXml[12, 1] = L0507.ToString();
                    MsXml[12, 2] = LCls.CampoTipo(L0507.GetType().ToString());

                    MsXml[13, 0] = "L0543";
                    MsXml[13, 1] = L0543.ToString();
                    MsXml[13, 2] = LCls.CampoTipo(L0543.GetType().ToString());

                    MsXml[14, 0] = "L0598";
                    MsXml[14, 1] = L0598.ToString();
                    MsXml[14, 2] = LCls.CampoTipo(L0598.GetType().ToString());

                    MsXml[15, 0] = "L0573";
                    MsXml[15, 1] = L0573.ToString();
                    MsXml[15, 2] = LCls.CampoTipo(L0573.GetType().ToString());

                    MsXml[16, 0] = "L0596";
                    MsXml[16, 1] = L0596.ToString();
                    MsXml[16, 2] = LCls.CampoTipo(L0596.GetType().ToString());

                    MsXml[17, 0] = "L0727";
                    MsXml[17, 1] = L0727.ToString();
                    MsXml[17, 2] = LCls.CampoTipo(L0727.GetType().ToString());

                    MsXml[18, 0] = "L0706";
                    MsXml[18, 1] = L0706.ToString();
                    MsXml[18, 2] = LCls.CampoTipo(L0706.GetType().ToString());

                    MsXml[19, 0] = "L0570";
                    MsXml[19, 1] = L0570.ToString();
                    MsXml[19, 2] = LCls.CampoTipo(L0570.GetType().ToString());

                    MsXml[20, 0] = "L0571";
                    MsXml[20, 1] = L0571.ToString();
                    MsXml[20, 2] = LCls.CampoTipo(L0571.GetType().ToString());

                    MsXml[21, 0] = "L0590";
                    MsXml[21, 1] = L0590.ToString();
                    MsXml[21, 2] = LCls.CampoTipo(L0590.GetType().ToString());

                    MsXml[22, 0] = "L0547";
                    MsXml[22, 1] = L0547.ToString();
                    MsXml[22, 2] = LCls.CampoTipo(L0547.GetType().ToString());

                    MsXml[23, 0] = "L0091";
                    MsXml[23, 1] = L0091.ToString();
                    MsXml[23, 2] = LCls.CampoTipo(L0091.GetType().ToString());

                    MsXml[24, 0] = "L0728";
                    MsXml[24, 1] = L0728.ToString();
                    MsXml[24, 2] = LCls.CampoTipo(L0728.GetType().ToString());

                    MsXml[25, 0] = "L0707";
                    MsXml[25, 1] = L0707.ToString();
                    MsXml[25, 2] = LCls.CampoTipo(L0707.GetType().ToString());

                    MsXml[26, 0] = "L0073";
                    MsXml[26, 1] = L0073.ToString();
                    MsXml[26, 2] = LCls.CampoTipo(L0073.GetType().ToString());

                    MsXml[27, 0] = "L0130";
                    MsXml[27, 1] = L0130.ToString();
                    MsXml[27, 2] = LCls.CampoTipo(L0130.GetType().ToString());

                    MsXml[28, 0] = "L0591";
                    MsXml[28, 1] = L0591.ToString();
                    MsXml[28, 2] = LCls.CampoTipo(L0591.GetType().ToString());
                    break;

                case "Registro":
                    // The full set written when CreaRegistro inserts a new row. It holds the three
                    // key columns, IvaUtm, and every amount field including the text L0750, for
                    // 196 entries.
                    MsXml = new string[196, 3];

                    MsXml[0, 0] = "IvaEmpresa";
                    MsXml[0, 1] = IvaEmpresa.ToString();
                    MsXml[0, 2] = LCls.CampoTipo(IvaEmpresa.GetType().ToString());

                    MsXml[1, 0] = "IvaMes";
                    MsXml[1, 1] = IvaMes.ToString();
                    MsXml[1, 2] = LCls.CampoTipo(IvaMes.GetType().ToString());

                    MsXml[2, 0] = "IvaAño";
                    MsXml[2, 1] = IvaAño.ToString();
                    MsXml[2, 2] = LCls.CampoTipo(IvaAño.GetType().ToString());

                    MsXml[3, 0] = "IvaUtm";
                    MsXml[3, 1] = IvaUtm.ToString();
                    MsXml[3, 2] = LCls.CampoTipo(IvaUtm.GetType().ToString());

                    
                    MsXml[4, 0] = "L0585";
                    MsXml[4, 1] = L0585.ToString();
                    MsXml[4, 2] = LCls.CampoTipo(L0585.GetType().ToString());

                    MsXml[5, 0] = "L0020";
                    MsXml[5, 1] = L0020.ToString();
                    MsXml[5, 2] = LCls.CampoTipo(L0020.GetType().ToString());

                    MsXml[6, 0] = "L0586";
                    MsXml[6, 1] = L0586.ToString();
                    MsXml[6, 2] = LCls.CampoTipo(L0586.GetType().ToString());

                    MsXml[7, 0] = "L0142";
                    MsXml[7, 1] = L0142.ToString();
                    MsXml[7, 2] = LCls.CampoTipo(L0142.GetType().ToString());

                    MsXml[8, 0] = "L0731";
                    MsXml[8, 1] = L0731.ToString();
                    MsXml[8, 2] = LCls.CampoTipo(L0731.GetType().ToString());

                    MsXml[9, 0] = "L0732";
                    MsXml[9, 1] = L0732.ToString();
                    MsXml[9, 2] = LCls.CampoTipo(L0732.GetType().ToString());

                    MsXml[10, 0] = "L0714";
                    MsXml[10, 1] = L0714.ToString();
                    MsXml[10, 2] = LCls.CampoTipo(L0714.GetType().ToString());

                    MsXml[11, 0] = "L0715";
                    MsXml[11, 1] = L0715.ToString();
                    MsXml[11, 2] = LCls.CampoTipo(L0715.GetType().ToString());

                    MsXml[12, 0] = "L0515";
                    MsXml[12, 1] = L0515.ToString();
                    MsXml[12, 2] = LCls.CampoTipo(L0515.GetType().ToString());

                    MsXml[13, 0] = "L0587";
                    MsXml[13, 1] = L0587.ToString();
                    MsXml[13, 2] = LCls.CampoTipo(L0587.GetType().ToString());

                    MsXml[14, 0] = "L0720";
                    MsXml[14, 1] = L0720.ToString();
                    MsXml[14, 2] = LCls.CampoTipo(L0720.GetType().ToString());

                    MsXml[15, 0] = "L0503";
                    MsXml[15, 1] = L0503.ToString();
                    MsXml[15, 2] = LCls.CampoTipo(L0503.GetType().ToString());

                    MsXml[16, 0] = "L0502";
                    MsXml[16, 1] = L0502.ToString();
                    MsXml[16, 2] = LCls.CampoTipo(L0502.GetType().ToString());

                    MsXml[17, 0] = "L0763";
                    MsXml[17, 1] = L0763.ToString();
                    MsXml[17, 2] = LCls.CampoTipo(L0763.GetType().ToString());

                    MsXml[18, 0] = "L0764";
                    MsXml[18, 1] = L0764.ToString();
                    MsXml[18, 2] = LCls.CampoTipo(L0764.GetType().ToString());

                    MsXml[19, 0] = "L0716";
                    MsXml[19, 1] = L0716.ToString();
                    MsXml[19, 2] = LCls.CampoTipo(L0716.GetType().ToString());

                    MsXml[20, 0] = "L0717";
                    MsXml[20, 1] = L0717.ToString();
                    MsXml[20, 2] = LCls.CampoTipo(L0717.GetType().ToString());

                    MsXml[21, 0] = "L0110";
                    MsXml[21, 1] = L0110.ToString();
                    MsXml[21, 2] = LCls.CampoTipo(L0110.GetType().ToString());

                    MsXml[22, 0] = "L0111";
                    MsXml[22, 1] = L0111.ToString();
                    MsXml[22, 2] = LCls.CampoTipo(L0111.GetType().ToString());

                    MsXml[23, 0] = "L0758";
                    MsXml[23, 1] = L0758.ToString();
                    MsXml[23, 2] = LCls.CampoTipo(L0758.GetType().ToString());

                    MsXml[24, 0] = "L0759";
                    MsXml[24, 1] = L0759.ToString();
                    MsXml[24, 2] = LCls.CampoTipo(L0759.GetType().ToString());

                    MsXml[25, 0] = "L0512";
                    MsXml[25, 1] = L0512.ToString();
                    MsXml[25, 2] = LCls.CampoTipo(L0512.GetType().ToString());

                    MsXml[26, 0] = "L0513";
                    MsXml[26, 1] = L0513.ToString();
                    MsXml[26, 2] = LCls.CampoTipo(L0513.GetType().ToString());

                    MsXml[27, 0] = "L0509";
                    MsXml[27, 1] = L0509.ToString();
                    MsXml[27, 2] = LCls.CampoTipo(L0509.GetType().ToString());

                    MsXml[28, 0] = "L0510";
                    MsXml[28, 1] = L0510.ToString();
                    MsXml[28, 2] = LCls.CampoTipo(L0510.GetType().ToString());

                    MsXml[29, 0] = "L0708";
                    MsXml[29, 1] = L0708.ToString();
                    MsXml[29, 2] = LCls.CampoTipo(L0708.GetType().ToString());

                    MsXml[30, 0] = "L0709";
                    MsXml[30, 1] = L0709.ToString();
                    MsXml[30, 2] = LCls.CampoTipo(L0709.GetType().ToString());

                    MsXml[31, 0] = "L0733";
                    MsXml[31, 1] = L0733.ToString();
                    MsXml[31, 2] = LCls.CampoTipo(L0733.GetType().ToString());

                    MsXml[32, 0] = "L0734";
                    MsXml[32, 1] = L0734.ToString();
                    MsXml[32, 2] = LCls.CampoTipo(L0734.GetType().ToString());

                    MsXml[33, 0] = "L0516";
                    MsXml[33, 1] = L0516.ToString();
                    MsXml[33, 2] = LCls.CampoTipo(L0516.GetType().ToString());

                    MsXml[34, 0] = "L0517";
                    MsXml[34, 1] = L0517.ToString();
                    MsXml[34, 2] = LCls.CampoTipo(L0517.GetType().ToString());

                    MsXml[35, 0] = "L0500";
                    MsXml[35, 1] = L0500.ToString();
                    MsXml[35, 2] = LCls.CampoTipo(L0500.GetType().ToString());

                    MsXml[36, 0] = "L0501";
                    MsXml[36, 1] = L0501.ToString();
                    MsXml[36, 2] = LCls.CampoTipo(L0501.GetType().ToString());

                    MsXml[37, 0] = "L0154";
                    MsXml[37, 1] = L0154.ToString();
                    MsXml[37, 2] = LCls.CampoTipo(L0154.GetType().ToString());

                    MsXml[38, 0] = "L0518";
                    MsXml[38, 1] = L0518.ToString();
                    MsXml[38, 2] = LCls.CampoTipo(L0518.GetType().ToString());

                    MsXml[39, 0] = "L0713";
                    MsXml[39, 1] = L0713.ToString();
                    MsXml[39, 2] = LCls.CampoTipo(L0713.GetType().ToString());

                    MsXml[40, 0] = "L0738";
                    MsXml[40, 1] = L0738.ToString();
                    MsXml[40, 2] = LCls.CampoTipo(L0738.GetType().ToString());

                    MsXml[41, 0] = "L0739";
                    MsXml[41, 1] = L0739.ToString();
                    MsXml[41, 2] = LCls.CampoTipo(L0739.GetType().ToString());

                    MsXml[42, 0] = "L0740";
                    MsXml[42, 1] = L0740.ToString();
                    MsXml[42, 2] = LCls.CampoTipo(L0740.GetType().ToString());

                    MsXml[43, 0] = "L0741";
                    MsXml[43, 1] = L0741.ToString();
                    MsXml[43, 2] = LCls.CampoTipo(L0741.GetType().ToString());

                    MsXml[44, 0] = "L0538";
                    MsXml[44, 1] = L0538.ToString();
                    MsXml[44, 2] = LCls.CampoTipo(L0538.GetType().ToString());

                    MsXml[45, 0] = "L0511";
                    MsXml[45, 1] = L0511.ToString();
                    MsXml[45, 2] = LCls.CampoTipo(L0511.GetType().ToString());

                    MsXml[46, 0] = "L0514";
                    MsXml[46, 1] = L0514.ToString();
                    MsXml[46, 2] = LCls.CampoTipo(L0514.GetType().ToString());

                    MsXml[47, 0] = "L0564";
                    MsXml[47, 1] = L0564.ToString();
                    MsXml[47, 2] = LCls.CampoTipo(L0564.GetType().ToString());

                    MsXml[48, 0] = "L0521";
                    MsXml[48, 1] = L0521.ToString();
                    MsXml[48, 2] = LCls.CampoTipo(L0521.GetType().ToString());

                    MsXml[49, 0] = "L0566";
                    MsXml[49, 1] = L0566.ToString();
                    MsXml[49, 2] = LCls.CampoTipo(L0566.GetType().ToString());

                    MsXml[50, 0] = "L0560";
                    MsXml[50, 1] = L0560.ToString();
                    MsXml[50, 2] = LCls.CampoTipo(L0560.GetType().ToString());

                    MsXml[51, 0] = "L0584";
                    MsXml[51, 1] = L0584.ToString();
                    MsXml[51, 2] = LCls.CampoTipo(L0584.GetType().ToString());

                    MsXml[52, 0] = "L0562";
                    MsXml[52, 1] = L0562.ToString();
                    MsXml[52, 2] = LCls.CampoTipo(L0562.GetType().ToString());

                    MsXml[53, 0] = "L0519";
                    MsXml[53, 1] = L0519.ToString();
                    MsXml[53, 2] = LCls.CampoTipo(L0519.GetType().ToString());

                    MsXml[54, 0] = "L0520";
                    MsXml[54, 1] = L0520.ToString();
                    MsXml[54, 2] = LCls.CampoTipo(L0520.GetType().ToString());

                    MsXml[55, 0] = "L0761";
                    MsXml[55, 1] = L0761.ToString();
                    MsXml[55, 2] = LCls.CampoTipo(L0761.GetType().ToString());

                    MsXml[56, 0] = "L0762";
                    MsXml[56, 1] = L0762.ToString();
                    MsXml[56, 2] = LCls.CampoTipo(L0762.GetType().ToString());

                    MsXml[57, 0] = "L0765";
                    MsXml[57, 1] = L0765.ToString();
                    MsXml[57, 2] = LCls.CampoTipo(L0765.GetType().ToString());

                    MsXml[58, 0] = "L0766";
                    MsXml[58, 1] = L0766.ToString();
                    MsXml[58, 2] = LCls.CampoTipo(L0766.GetType().ToString());

                    MsXml[59, 0] = "L0524";
                    MsXml[59, 1] = L0524.ToString();
                    MsXml[59, 2] = LCls.CampoTipo(L0524.GetType().ToString());

                    MsXml[60, 0] = "L0525";
                    MsXml[60, 1] = L0525.ToString();
                    MsXml[60, 2] = LCls.CampoTipo(L0525.GetType().ToString());

                    MsXml[61, 0] = "L0527";
                    MsXml[61, 1] = L0527.ToString();
                    MsXml[61, 2] = LCls.CampoTipo(L0527.GetType().ToString());

                    MsXml[62, 0] = "L0528";
                    MsXml[62, 1] = L0528.ToString();
                    MsXml[62, 2] = LCls.CampoTipo(L0528.GetType().ToString());

                    MsXml[63, 0] = "L0531";
                    MsXml[63, 1] = L0531.ToString();
                    MsXml[63, 2] = LCls.CampoTipo(L0531.GetType().ToString());

                    MsXml[64, 0] = "L0532";
                    MsXml[64, 1] = L0532.ToString();
                    MsXml[64, 2] = LCls.CampoTipo(L0532.GetType().ToString());

                    MsXml[65, 0] = "L0534";
                    MsXml[65, 1] = L0534.ToString();
                    MsXml[65, 2] = LCls.CampoTipo(L0534.GetType().ToString());

                    MsXml[66, 0] = "L0535";
                    MsXml[66, 1] = L0535.ToString();
                    MsXml[66, 2] = LCls.CampoTipo(L0535.GetType().ToString());

                    MsXml[67, 0] = "L0536";
                    MsXml[67, 1] = L0536.ToString();
                    MsXml[67, 2] = LCls.CampoTipo(L0536.GetType().ToString());

                    MsXml[68, 0] = "L0553";
                    MsXml[68, 1] = L0553.ToString();
                    MsXml[68, 2] = LCls.CampoTipo(L0553.GetType().ToString());

                    MsXml[69, 0] = "L0504";
                    MsXml[69, 1] = L0504.ToString();
                    MsXml[69, 2] = LCls.CampoTipo(L0504.GetType().ToString());

                    MsXml[70, 0] = "L0593";
                    MsXml[70, 1] = L0593.ToString();
                    MsXml[70, 2] = LCls.CampoTipo(L0593.GetType().ToString());

                    MsXml[71, 0] = "L0594";
                    MsXml[71, 1] = L0594.ToString();
                    MsXml[71, 2] = LCls.CampoTipo(L0594.GetType().ToString());

                    MsXml[72, 0] = "L0592";
                    MsXml[72, 1] = L0592.ToString();
                    MsXml[72, 2] = LCls.CampoTipo(L0592.GetType().ToString());

                    MsXml[73, 0] = "L0539";
                    MsXml[73, 1] = L0539.ToString();
                    MsXml[73, 2] = LCls.CampoTipo(L0539.GetType().ToString());

                    MsXml[74, 0] = "L0718";
                    MsXml[74, 1] = L0718.ToString();
                    MsXml[74, 2] = LCls.CampoTipo(L0718.GetType().ToString());

                    MsXml[75, 0] = "L0164";
                    MsXml[75, 1] = L0164.ToString();
                    MsXml[75, 2] = LCls.CampoTipo(L0164.GetType().ToString());

                    MsXml[76, 0] = "L0730";
                    MsXml[76, 1] = L0730.ToString();
                    MsXml[76, 2] = LCls.CampoTipo(L0730.GetType().ToString());

                    MsXml[77, 0] = "L0742";
                    MsXml[77, 1] = L0742.ToString();
                    MsXml[77, 2] = LCls.CampoTipo(L0742.GetType().ToString());

                    MsXml[78, 0] = "L0743";
                    MsXml[78, 1] = L0743.ToString();
                    MsXml[78, 2] = LCls.CampoTipo(L0743.GetType().ToString());

                    MsXml[79, 0] = "L0127";
                    MsXml[79, 1] = L0127.ToString();
                    MsXml[79, 2] = LCls.CampoTipo(L0127.GetType().ToString());

                    MsXml[80, 0] = "L0729";
                    MsXml[80, 1] = L0729.ToString();
                    MsXml[80, 2] = LCls.CampoTipo(L0729.GetType().ToString());

                    MsXml[81, 0] = "L0744";
                    MsXml[81, 1] = L0744.ToString();
                    MsXml[81, 2] = LCls.CampoTipo(L0744.GetType().ToString());

                    MsXml[82, 0] = "L0745";
                    MsXml[82, 1] = L0745.ToString();
                    MsXml[82, 2] = LCls.CampoTipo(L0745.GetType().ToString());

                    MsXml[83, 0] = "L0544";
                    MsXml[83, 1] = L0544.ToString();
                    MsXml[83, 2] = LCls.CampoTipo(L0544.GetType().ToString());

                    MsXml[84, 0] = "L0523";
                    MsXml[84, 1] = L0523.ToString();
                    MsXml[84, 2] = LCls.CampoTipo(L0523.GetType().ToString());

                    MsXml[85, 0] = "L0712";
                    MsXml[85, 1] = L0712.ToString();
                    MsXml[85, 2] = LCls.CampoTipo(L0712.GetType().ToString());

                    MsXml[86, 0] = "L0757";
                    MsXml[86, 1] = L0757.ToString();
                    MsXml[86, 2] = LCls.CampoTipo(L0757.GetType().ToString());

                    MsXml[87, 0] = "L0537";
                    MsXml[87, 1] = L0537.ToString();
                    MsXml[87, 2] = LCls.CampoTipo(L0537.GetType().ToString());

                    MsXml[88, 0] = "L0077";
                    MsXml[88, 1] = L0077.ToString();
                    MsXml[88, 2] = LCls.CampoTipo(L0077.GetType().ToString());

                    MsXml[89, 0] = "L1077";
                    MsXml[89, 1] = L1077.ToString();
                    MsXml[89, 2] = LCls.CampoTipo(L1077.GetType().ToString());

                    MsXml[90, 0] = "L0089";
                    MsXml[90, 1] = L0089.ToString();
                    MsXml[90, 2] = LCls.CampoTipo(L0089.GetType().ToString());

                    MsXml[91, 0] = "L0760";
                    MsXml[91, 1] = L0760.ToString();
                    MsXml[91, 2] = LCls.CampoTipo(L0760.GetType().ToString());

                    MsXml[92, 0] = "L0050";
                    MsXml[92, 1] = L0050.ToString();
                    MsXml[92, 2] = LCls.CampoTipo(L0050.GetType().ToString());

                    MsXml[93, 0] = "L0048";
                    MsXml[93, 1] = L0048.ToString();
                    MsXml[93, 2] = LCls.CampoTipo(L0048.GetType().ToString());

                    MsXml[94, 0] = "L0151";
                    MsXml[94, 1] = L0151.ToString();
                    MsXml[94, 2] = LCls.CampoTipo(L0151.GetType().ToString());

                    MsXml[95, 0] = "L0153";
                    MsXml[95, 1] = L0153.ToString();
                    MsXml[95, 2] = LCls.CampoTipo(L0153.GetType().ToString());

                    MsXml[96, 0] = "L0054";
                    MsXml[96, 1] = L0054.ToString();
                    MsXml[96, 2] = LCls.CampoTipo(L0054.GetType().ToString());

                    MsXml[97, 0] = "L0056";
                    MsXml[97, 1] = L0056.ToString();
                    MsXml[97, 2] = LCls.CampoTipo(L0056.GetType().ToString());

                    MsXml[98, 0] = "L0588";
                    MsXml[98, 1] = L0588.ToString();
                    MsXml[98, 2] = LCls.CampoTipo(L0588.GetType().ToString());

                    MsXml[99, 0] = "L0589";
                    MsXml[99, 1] = L0589.ToString();
                    MsXml[99, 2] = LCls.CampoTipo(L0589.GetType().ToString());

                    MsXml[100, 0] = "L0750";
                    MsXml[100, 1] = L0750.ToString();
                    MsXml[100, 2] = LCls.CampoTipo(L0750.GetType().ToString());

                    MsXml[101, 0] = "L0030";
                    MsXml[101, 1] = L0030.ToString();
                    MsXml[101, 2] = LCls.CampoTipo(L0030.GetType().ToString());

                    MsXml[102, 0] = "L0563";
                    MsXml[102, 1] = L0563.ToString();
                    MsXml[102, 2] = LCls.CampoTipo(L0563.GetType().ToString());

                    MsXml[103, 0] = "L0115";
                    MsXml[103, 1] = L0115.ToString();
                    MsXml[103, 2] = LCls.CampoTipo(L0115.GetType().ToString());

                    MsXml[104, 0] = "L0068";
                    MsXml[104, 1] = L0068.ToString();
                    MsXml[104, 2] = LCls.CampoTipo(L0068.GetType().ToString());

                    MsXml[105, 0] = "L0062";
                    MsXml[105, 1] = L0062.ToString();
                    MsXml[105, 2] = LCls.CampoTipo(L0062.GetType().ToString());

                    MsXml[106, 0] = "L0565";
                    MsXml[106, 1] = L0565.ToString();
                    MsXml[106, 2] = LCls.CampoTipo(L0565.GetType().ToString());

                    MsXml[107, 0] = "L0120";
                    MsXml[107, 1] = L0120.ToString();
                    MsXml[107, 2] = LCls.CampoTipo(L0120.GetType().ToString());

                    MsXml[108, 0] = "L0542";
                    MsXml[108, 1] = L0542.ToString();
                    MsXml[108, 2] = LCls.CampoTipo(L0542.GetType().ToString());

                    MsXml[109, 0] = "L0122";
                    MsXml[109, 1] = L0122.ToString();
                    MsXml[109, 2] = LCls.CampoTipo(L0122.GetType().ToString());

                    MsXml[110, 0] = "L0123";
                    MsXml[110, 1] = L0123.ToString();
                    MsXml[110, 2] = LCls.CampoTipo(L0123.GetType().ToString());

                    MsXml[111, 0] = "L0700";
                    MsXml[111, 1] = L0700.ToString();
                    MsXml[111, 2] = LCls.CampoTipo(L0700.GetType().ToString());

                    MsXml[112, 0] = "L0701";
                    MsXml[112, 1] = L0701.ToString();
                    MsXml[112, 2] = LCls.CampoTipo(L0701.GetType().ToString());

                    MsXml[113, 0] = "L0702";
                    MsXml[113, 1] = L0702.ToString();
                    MsXml[113, 2] = LCls.CampoTipo(L0702.GetType().ToString());

                    MsXml[114, 0] = "L0711";
                    MsXml[114, 1] = L0711.ToString();
                    MsXml[114, 2] = LCls.CampoTipo(L0711.GetType().ToString());

                    MsXml[115, 0] = "L0703";
                    MsXml[115, 1] = L0703.ToString();
                    MsXml[115, 2] = LCls.CampoTipo(L0703.GetType().ToString());

                    MsXml[116, 0] = "L0066";
                    MsXml[116, 1] = L0066.ToString();
                    MsXml[116, 2] = LCls.CampoTipo(L0066.GetType().ToString());

                    MsXml[117, 0] = "L0152";
                    MsXml[117, 1] = L0152.ToString();
                    MsXml[117, 2] = LCls.CampoTipo(L0152.GetType().ToString());

                    MsXml[118, 0] = "L0070";
                    MsXml[118, 1] = L0070.ToString();
                    MsXml[118, 2] = LCls.CampoTipo(L0070.GetType().ToString());

                    MsXml[119, 0] = "L0595";
                    MsXml[119, 1] = L0595.ToString();
                    MsXml[119, 2] = LCls.CampoTipo(L0595.GetType().ToString());

                    MsXml[120, 0] = "L0091";
                    MsXml[120, 1] = L0091.ToString();
                    MsXml[120, 2] = LCls.CampoTipo(L0091.GetType().ToString());

                    MsXml[121, 0] = "L0092";
                    MsXml[121, 1] = L0092.ToString();
                    MsXml[121, 2] = LCls.CampoTipo(L0092.GetType().ToString());

                    MsXml[122, 0] = "L0093";
                    MsXml[122, 1] = L0093.ToString();
                    MsXml[122, 2] = LCls.CampoTipo(L0093.GetType().ToString());

                    MsXml[123, 0] = "L0094";
                    MsXml[123, 1] = L0094.ToString();
                    MsXml[123, 2] = LCls.CampoTipo(L0094.GetType().ToString());

                    MsXml[124, 0] = "L0529";
                    MsXml[124, 1] = L0529.ToString();
                    MsXml[124, 2] = LCls.CampoTipo(L0529.GetType().ToString());

                    MsXml[125, 0] = "L0530";
                    MsXml[125, 1] = L0530.ToString();
                    MsXml[125, 2] = LCls.CampoTipo(L0530.GetType().ToString());

                    MsXml[126, 0] = "L0409";
                    MsXml[126, 1] = L0409.ToString();
                    MsXml[126, 2] = LCls.CampoTipo(L0409.GetType().ToString());

                    MsXml[127, 0] = "L0522";
                    MsXml[127, 1] = L0522.ToString();
                    MsXml[127, 2] = LCls.CampoTipo(L0522.GetType().ToString());

                    MsXml[128, 0] = "L0526";
                    MsXml[128, 1] = L0526.ToString();
                    MsXml[128, 2] = LCls.CampoTipo(L0526.GetType().ToString());

                    MsXml[129, 0] = "L0113";
                    MsXml[129, 1] = L0113.ToString();
                    MsXml[129, 2] = LCls.CampoTipo(L0113.GetType().ToString());

                    MsXml[130, 0] = "L0028";
                    MsXml[130, 1] = L0028.ToString();
                    MsXml[130, 2] = LCls.CampoTipo(L0028.GetType().ToString());

                    MsXml[131, 0] = "L0548";
                    MsXml[131, 1] = L0548.ToString();
                    MsXml[131, 2] = LCls.CampoTipo(L0548.GetType().ToString());

                    MsXml[132, 0] = "L0540";
                    MsXml[132, 1] = L0540.ToString();
                    MsXml[132, 2] = LCls.CampoTipo(L0540.GetType().ToString());

                    MsXml[133, 0] = "L0541";
                    MsXml[133, 1] = L0541.ToString();
                    MsXml[133, 2] = LCls.CampoTipo(L0541.GetType().ToString());

                    MsXml[134, 0] = "L0549";
                    MsXml[134, 1] = L0549.ToString();
                    MsXml[134, 2] = LCls.CampoTipo(L0549.GetType().ToString());

                    MsXml[135, 0] = "L0550";
                    MsXml[135, 1] = L0550.ToString();
                    MsXml[135, 2] = LCls.CampoTipo(L0550.GetType().ToString());

                    MsXml[136, 0] = "L0577";
                    MsXml[136, 1] = L0577.ToString();
                    MsXml[136, 2] = LCls.CampoTipo(L0577.GetType().ToString());

                    MsXml[137, 0] = "L0032";
                    MsXml[137, 1] = L0032.ToString();
                    MsXml[137, 2] = LCls.CampoTipo(L0032.GetType().ToString());

                    MsXml[138, 0] = "L0150";
                    MsXml[138, 1] = L0150.ToString();
                    MsXml[138, 2] = LCls.CampoTipo(L0150.GetType().ToString());

                    MsXml[139, 0] = "L0146";
                    MsXml[139, 1] = L0146.ToString();
                    MsXml[139, 2] = LCls.CampoTipo(L0146.GetType().ToString());

                    MsXml[140, 0] = "L0752";
                    MsXml[140, 1] = L0752.ToString();
                    MsXml[140, 2] = LCls.CampoTipo(L0752.GetType().ToString());

                    MsXml[141, 0] = "L0545";
                    MsXml[141, 1] = L0545.ToString();
                    MsXml[141, 2] = LCls.CampoTipo(L0545.GetType().ToString());

                    MsXml[142, 0] = "L0546";
                    MsXml[142, 1] = L0546.ToString();
                    MsXml[142, 2] = LCls.CampoTipo(L0546.GetType().ToString());

                    MsXml[143, 0] = "L0710";
                    MsXml[143, 1] = L0710.ToString();
                    MsXml[143, 2] = LCls.CampoTipo(L0710.GetType().ToString());

                    MsXml[144, 0] = "L0602";
                    MsXml[144, 1] = L0602.ToString();
                    MsXml[144, 2] = LCls.CampoTipo(L0602.GetType().ToString());

                    MsXml[145, 0] = "L0575";
                    MsXml[145, 1] = L0575.ToString();
                    MsXml[145, 2] = LCls.CampoTipo(L0575.GetType().ToString());

                    MsXml[146, 0] = "L0576";
                    MsXml[146, 1] = L0576.ToString();
                    MsXml[146, 2] = LCls.CampoTipo(L0576.GetType().ToString());

                    MsXml[147, 0] = "L0574";
                    MsXml[147, 1] = L0574.ToString();
                    MsXml[147, 2] = LCls.CampoTipo(L0574.GetType().ToString());

                    MsXml[148, 0] = "L0033";
                    MsXml[148, 1] = L0033.ToString();
                    MsXml[148, 2] = LCls.CampoTipo(L0033.GetType().ToString());

                    MsXml[149, 0] = "L0580";
                    MsXml[149, 1] = L0580.ToString();
                    MsXml[149, 2] = LCls.CampoTipo(L0580.GetType().ToString());

                    MsXml[150, 0] = "L0149";
                    MsXml[150, 1] = L0149.ToString();
                    MsXml[150, 2] = LCls.CampoTipo(L0149.GetType().ToString());

                    MsXml[151, 0] = "L0582";
                    MsXml[151, 1] = L0582.ToString();
                    MsXml[151, 2] = LCls.CampoTipo(L0582.GetType().ToString());

                    MsXml[152, 0] = "L0085";
                    MsXml[152, 1] = L0085.ToString();
                    MsXml[152, 2] = LCls.CampoTipo(L0085.GetType().ToString());

                    MsXml[153, 0] = "L0753";
                    MsXml[153, 1] = L0753.ToString();
                    MsXml[153, 2] = LCls.CampoTipo(L0753.GetType().ToString());

                    MsXml[154, 0] = "L0754";
                    MsXml[154, 1] = L0754.ToString();
                    MsXml[154, 2] = LCls.CampoTipo(L0754.GetType().ToString());

                    MsXml[155, 0] = "L0551";
                    MsXml[155, 1] = L0551.ToString();
                    MsXml[155, 2] = LCls.CampoTipo(L0551.GetType().ToString());

                    MsXml[156, 0] = "L0559";
                    MsXml[156, 1] = L0559.ToString();
                    MsXml[156, 2] = LCls.CampoTipo(L0559.GetType().ToString());

                    MsXml[157, 0] = "L0508";
                    MsXml[157, 1] = L0508.ToString();
                    MsXml[157, 2] = LCls.CampoTipo(L0508.GetType().ToString());

                    MsXml[158, 0] = "L0533";
                    MsXml[158, 1] = L0533.ToString();
                    MsXml[158, 2] = LCls.CampoTipo(L0533.GetType().ToString());

                    MsXml[159, 0] = "L0552";
                    MsXml[159, 1] = L0552.ToString();
                    MsXml[159, 2] = LCls.CampoTipo(L0552.GetType().ToString());

                    MsXml[160, 0] = "L0603";
                    MsXml[160, 1] = L0603.ToString();
                    MsXml[160, 2] = LCls.CampoTipo(L0603.GetType().ToString());

                    MsXml[161, 0] = "L0507";
                    MsXml[161, 1] = L0507.ToString();
                    MsXml[161, 2] = LCls.CampoTipo(L0507.GetType().ToString());

                    MsXml[162, 0] = "L0506";
                    MsXml[162, 1] = L0506.ToString();
                    MsXml[162, 2] = LCls.CampoTipo(L0506.GetType().ToString());

                    MsXml[163, 0] = "L0556";
                    MsXml[163, 1] = L0556.ToString();
                    MsXml[163, 2] = LCls.CampoTipo(L0556.GetType().ToString());

                    MsXml[164, 0] = "L0557";
                    MsXml[164, 1] = L0557.ToString();
                    MsXml[164, 2] = LCls.CampoTipo(L0557.GetType().ToString());

                    MsXml[165, 0] = "L0558";
                    MsXml[165, 1] = L0558.ToString();
                    MsXml[165, 2] = LCls.CampoTipo(L0558.GetType().ToString());

                    MsXml[166, 0] = "L0543";
                    MsXml[166, 1] = L0543.ToString();
                    MsXml[166, 2] = LCls.CampoTipo(L0543.GetType().ToString());

                    MsXml[167, 0] = "L0573";
                    MsXml[167, 1] = L0573.ToString();
                    MsXml[167, 2] = LCls.CampoTipo(L0573.GetType().ToString());

                    MsXml[168, 0] = "L0598";
                    MsXml[168, 1] = L0598.ToString();
                    MsXml[168, 2] = LCls.CampoTipo(L0598.GetType().ToString());

                    MsXml[169, 0] = "L0039";
                    MsXml[169, 1] = L0039.ToString();
                    MsXml[169, 2] = LCls.CampoTipo(L0039.GetType().ToString());

                    MsXml[170, 0] = "L0554";
                    MsXml[170, 1] = L0554.ToString();
                    MsXml[170, 2] = LCls.CampoTipo(L0554.GetType().ToString());

                    MsXml[171, 0] = "L0736";
                    MsXml[171, 1] = L0736.ToString();
                    MsXml[171, 2] = LCls.CampoTipo(L0736.GetType().ToString());

                    MsXml[172, 0] = "L0597";
                    MsXml[172, 1] = L0597.ToString();
                    MsXml[172, 2] = LCls.CampoTipo(L0597.GetType().ToString());

                    MsXml[173, 0] = "L0555";
                    MsXml[173, 1] = L0555.ToString();
                    MsXml[173, 2] = LCls.CampoTipo(L0555.GetType().ToString());

                    MsXml[174, 0] = "L0596";
                    MsXml[174, 1] = L0596.ToString();
                    MsXml[174, 2] = LCls.CampoTipo(L0596.GetType().ToString());

                    MsXml[175, 0] = "L0725";
                    MsXml[175, 1] = L0725.ToString();
                    MsXml[175, 2] = LCls.CampoTipo(L0725.GetType().ToString());

                    MsXml[176, 0] = "L0737";
                    MsXml[176, 1] = L0737.ToString();
                    MsXml[176, 2] = LCls.CampoTipo(L0737.GetType().ToString());

                    MsXml[177, 0] = "L0727";
                    MsXml[177, 1] = L0727.ToString();
                    MsXml[177, 2] = LCls.CampoTipo(L0727.GetType().ToString());

                    MsXml[178, 0] = "L0704";
                    MsXml[178, 1] = L0704.ToString();
                    MsXml[178, 2] = LCls.CampoTipo(L0704.GetType().ToString());

                    MsXml[179, 0] = "L0705";
                    MsXml[179, 1] = L0705.ToString();
                    MsXml[179, 2] = LCls.CampoTipo(L0705.GetType().ToString());

                    MsXml[180, 0] = "L0706";
                    MsXml[180, 1] = L0706.ToString();
                    MsXml[180, 2] = LCls.CampoTipo(L0706.GetType().ToString());

                    MsXml[181, 0] = "L0160";
                    MsXml[181, 1] = L0160.ToString();
                    MsXml[181, 2] = LCls.CampoTipo(L0160.GetType().ToString());

                    MsXml[182, 0] = "L0161";
                    MsXml[182, 1] = L0161.ToString();
                    MsXml[182, 2] = LCls.CampoTipo(L0161.GetType().ToString());

                    MsXml[183, 0] = "L0570";
                    MsXml[183, 1] = L0570.ToString();
                    MsXml[183, 2] = LCls.CampoTipo(L0570.GetType().ToString());

                    MsXml[184, 0] = "L0126";
                    MsXml[184, 1] = L0126.ToString();
                    MsXml[184, 2] = LCls.CampoTipo(L0126.GetType().ToString());

                    MsXml[185, 0] = "L0128";
                    MsXml[185, 1] = L0128.ToString();
                    MsXml[185, 2] = LCls.CampoTipo(L0128.GetType().ToString());

                    MsXml[186, 0] = "L0571";
                    MsXml[186, 1] = L0571.ToString();
                    MsXml[186, 2] = LCls.CampoTipo(L0571.GetType().ToString());

                    MsXml[187, 0] = "L0572";
                    MsXml[187, 1] = L0572.ToString();
                    MsXml[187, 2] = LCls.CampoTipo(L0572.GetType().ToString());

                    MsXml[188, 0] = "L0568";
                    MsXml[188, 1] = L0568.ToString();
                    MsXml[188, 2] = LCls.CampoTipo(L0568.GetType().ToString());

                    MsXml[189, 0] = "L0590";
                    MsXml[189, 1] = L0590.ToString();
                    MsXml[189, 2] = LCls.CampoTipo(L0590.GetType().ToString());

                    MsXml[190, 0] = "L0547";
                    MsXml[190, 1] = L0547.ToString();
                    MsXml[190, 2] = LCls.CampoTipo(L0547.GetType().ToString());

                    MsXml[191, 0] = "L0728";
                    MsXml[191, 1] = L0728.ToString();
                    MsXml[191, 2] = LCls.CampoTipo(L0728.GetType().ToString());

                    MsXml[192, 0] = "L0707";
                    MsXml[192, 1] = L0707.ToString();
                    MsXml[192, 2] = LCls.CampoTipo(L0707.GetType().ToString());

                    MsXml[193, 0] = "L0073";
                    MsXml[193, 1] = L0073.ToString();
                    MsXml[193, 2] = LCls.CampoTipo(L0073.GetType().ToString());

                    MsXml[194, 0] = "L0130";
                    MsXml[194, 1] = L0130.ToString();
                    MsXml[194, 2] = LCls.CampoTipo(L0130.GetType().ToString());

                    MsXml[195, 0] = "L0591";
                    MsXml[195, 1] = L0591.ToString();
                    MsXml[195, 2] = LCls.CampoTipo(L0591.GetType().ToString());


                    break;
            }

            return MsXml;
        }
        /// <summary>
        /// Copies the first row of Dts into the fields. Unparseable or null cells become 0 through
        /// TryParse, and every column named must exist in the table. With no rows, the fields keep
        /// their previous values rather than being cleared.
        /// </summary>
        private void Llenaclase()
        {
            DataTable lDts = Dts;
            if (Dts.Rows.Count > 0)
            {
                
                // This includes L0115, so after a Recupera the stored rate replaces the one read
                // from the company record.
                Double.TryParse(lDts.Rows[0]["IvaUtm"].ToString(),out IvaUtm);
                Int64.TryParse(lDts.Rows[0]["L0585"].ToString(), out L0585);
                Int64.TryParse(lDts.Rows[0]["L0020"].ToString(), out L0020);
                Int64.TryParse(lDts.Rows[0]["L0586"].ToString(), out L0586);
                Int64.TryParse(lDts.Rows[0]["L0142"].ToString(), out L0142);
                Int64.TryParse(lDts.Rows[0]["L0731"].ToString(), out L0731);
                Int64.TryParse(lDts.Rows[0]["L0732"].ToString(), out L0732);
                Int64.TryParse(lDts.Rows[0]["L0714"].ToString(), out L0714);
                Int64.TryParse(lDts.Rows[0]["L0715"].ToString(), out L0715);
                Int64.TryParse(lDts.Rows[0]["L0515"].ToString(), out L0515);
                Int64.TryParse(lDts.Rows[0]["L0587"].ToString(), out L0587);
                Int64.TryParse(lDts.Rows[0]["L0720"].ToString(), out L0720);
                Int64.TryParse(lDts.Rows[0]["L0503"].ToString(), out L0503);
                Int64.TryParse(lDts.Rows[0]["L0502"].ToString(), out L0502);
                Int64.TryParse(lDts.Rows[0]["L0763"].ToString(), out L0763);
                Int64.TryParse(lDts.Rows[0]["L0764"].ToString(), out L0764);
                Int64.TryParse(lDts.Rows[0]["L0716"].ToString(), out L0716);
                Int64.TryParse(lDts.Rows[0]["L0717"].ToString(), out L0717);
                Int64.TryParse(lDts.Rows[0]["L0110"].ToString(), out L0110);
                Int64.TryParse(lDts.Rows[0]["L0111"].ToString(), out L0111);
                Int64.TryParse(lDts.Rows[0]["L0758"].ToString(), out L0758);
                Int64.TryParse(lDts.Rows[0]["L0759"].ToString(), out L0759);
                Int64.TryParse(lDts.Rows[0]["L0512"].ToString(), out L0512);
                Int64.TryParse(lDts.Rows[0]["L0513"].ToString(), out L0513);
                Int64.TryParse(lDts.Rows[0]["L0509"].ToString(), out L0509);
                Int64.TryParse(lDts.Rows[0]["L0510"].ToString(), out L0510);
                Int64.TryParse(lDts.Rows[0]["L0708"].ToString(), out L0708);
                Int64.TryParse(lDts.Rows[0]["L0709"].ToString(), out L0709);
                Int64.TryParse(lDts.Rows[0]["L0733"].ToString(), out L0733);
                Int64.TryParse(lDts.Rows[0]["L0734"].ToString(), out L0734);
                Int64.TryParse(lDts.Rows[0]["L0516"].ToString(), out L0516);
                Int64.TryParse(lDts.Rows[0]["L0517"].ToString(), out L0517);
                Int64.TryParse(lDts.Rows[0]["L0500"].ToString(), out L0500);
                Int64.TryParse(lDts.Rows[0]["L0501"].ToString(), out L0501);
                Int64.TryParse(lDts.Rows[0]["L0154"].ToString(), out L0154);
                Int64.TryParse(lDts.Rows[0]["L0518"].ToString(), out L0518);
                Int64.TryParse(lDts.Rows[0]["L0713"].ToString(), out L0713);
                Int64.TryParse(lDts.Rows[0]["L0738"].ToString(), out L0738);
                Int64.TryParse(lDts.Rows[0]["L0739"].ToString(), out L0739);
                Int64.TryParse(lDts.Rows[0]["L0740"].ToString(), out L0740);
                Int64.TryParse(lDts.Rows[0]["L0741"].ToString(), out L0741);
                Int64.TryParse(lDts.Rows[0]["L0538"].ToString(), out L0538);
                Int64.TryParse(lDts.Rows[0]["L0511"].ToString(), out L0511);
                Int64.TryParse(lDts.Rows[0]["L0514"].ToString(), out L0514);
                Int64.TryParse(lDts.Rows[0]["L0564"].ToString(), out L0564);
                Int64.TryParse(lDts.Rows[0]["L0521"].ToString(), out L0521);
                Int64.TryParse(lDts.Rows[0]["L0566"].ToString(), out L0566);
                Int64.TryParse(lDts.Rows[0]["L0560"].ToString(), out L0560);
                Int64.TryParse(lDts.Rows[0]["L0584"].ToString(), out L0584);
                Int64.TryParse(lDts.Rows[0]["L0562"].ToString(), out L0562);
                Int64.TryParse(lDts.Rows[0]["L0519"].ToString(), out L0519);
                Int64.TryParse(lDts.Rows[0]["L0520"].ToString(), out L0520);
                Int64.TryParse(lDts.Rows[0]["L0761"].ToString(), out L0761);
                Int64.TryParse(lDts.Rows[0]["L0762"].ToString(), out L0762);
                Int64.TryParse(lDts.Rows[0]["L0765"].ToString(), out L0765);
                Int64.TryParse(lDts.Rows[0]["L0766"].ToString(), out L0766);
                Int64.TryParse(lDts.Rows[0]["L0524"].ToString(), out L0524);
                Int64.TryParse(lDts.Rows[0]["L0525"].ToString(), out L0525);
                Int64.TryParse(lDts.Rows[0]["L0527"].ToString(), out L0527);
                Int64.TryParse(lDts.Rows[0]["L0528"].ToString(), out L0528);
                Int64.TryParse(lDts.Rows[0]["L0531"].ToString(), out L0531);
                Int64.TryParse(lDts.Rows[0]["L0532"].ToString(), out L0532);
                Int64.TryParse(lDts.Rows[0]["L0534"].ToString(), out L0534);
                Int64.TryParse(lDts.Rows[0]["L0535"].ToString(), out L0535);
                Int64.TryParse(lDts.Rows[0]["L0536"].ToString(), out L0536);
                Int64.TryParse(lDts.Rows[0]["L0553"].ToString(), out L0553);
                Int64.TryParse(lDts.Rows[0]["L0504"].ToString(), out L0504);
                Int64.TryParse(lDts.Rows[0]["L0593"].ToString(), out L0593);
                Int64.TryParse(lDts.Rows[0]["L0594"].ToString(), out L0594);
                Int64.TryParse(lDts.Rows[0]["L0592"].ToString(), out L0592);
                Int64.TryParse(lDts.Rows[0]["L0539"].ToString(), out L0539);
                Int64.TryParse(lDts.Rows[0]["L0718"].ToString(), out L0718);
                Int64.TryParse(lDts.Rows[0]["L0164"].ToString(), out L0164);
                Int64.TryParse(lDts.Rows[0]["L0730"].ToString(), out L0730);
                Int64.TryParse(lDts.Rows[0]["L0742"].ToString(), out L0742);
                Int64.TryParse(lDts.Rows[0]["L0743"].ToString(), out L0743);
                Int64.TryParse(lDts.Rows[0]["L0127"].ToString(), out L0127);
                Int64.TryParse(lDts.Rows[0]["L0729"].ToString(), out L0729);
                Int64.TryParse(lDts.Rows[0]["L0744"].ToString(), out L0744);
                Int64.TryParse(lDts.Rows[0]["L0745"].ToString(), out L0745);
                Int64.TryParse(lDts.Rows[0]["L0544"].ToString(), out L0544);
                Int64.TryParse(lDts.Rows[0]["L0523"].ToString(), out L0523);
                Int64.TryParse(lDts.Rows[0]["L0712"].ToString(), out L0712);
                Int64.TryParse(lDts.Rows[0]["L0757"].ToString(), out L0757);
                Int64.TryParse(lDts.Rows[0]["L0537"].ToString(), out L0537);
                Int64.TryParse(lDts.Rows[0]["L0077"].ToString(), out L0077);
                Double.TryParse(lDts.Rows[0]["L1077"].ToString(), out L1077);
                Int64.TryParse(lDts.Rows[0]["L0089"].ToString(), out L0089);
                Int64.TryParse(lDts.Rows[0]["L0760"].ToString(), out L0760);
                Int64.TryParse(lDts.Rows[0]["L0050"].ToString(), out L0050);
                Int64.TryParse(lDts.Rows[0]["L0048"].ToString(), out L0048);
                Int64.TryParse(lDts.Rows[0]["L0151"].ToString(), out L0151);
                Int64.TryParse(lDts.Rows[0]["L0153"].ToString(), out L0153);
                Int64.TryParse(lDts.Rows[0]["L0054"].ToString(), out L0054);
                Int64.TryParse(lDts.Rows[0]["L0056"].ToString(), out L0056);
                Int64.TryParse(lDts.Rows[0]["L0588"].ToString(), out L0588);
                Int64.TryParse(lDts.Rows[0]["L0589"].ToString(), out L0589);
                Int64.TryParse(lDts.Rows[0]["L0741"].ToString(), out L0741);
                // The only column taken as raw text, so a null cell gives an empty string.
                L0750=lDts.Rows[0]["L0750"].ToString();
                Int64.TryParse(lDts.Rows[0]["L0030"].ToString(), out L0030);
                Int64.TryParse(lDts.Rows[0]["L0563"].ToString(), out L0563);
                Double.TryParse(lDts.Rows[0]["L0115"].ToString(), out L0115);
                Int64.TryParse(lDts.Rows[0]["L0068"].ToString (),out L0068);
                Int64.TryParse(lDts.Rows[0]["L0062"].ToString(), out L0062);
                Int64.TryParse(lDts.Rows[0]["L0565"].ToString(), out L0565);
                Int64.TryParse(lDts.Rows[0]["L0120"].ToString(), out L0120);
                Int64.TryParse(lDts.Rows[0]["L0542"].ToString(), out L0542);
                Int64.TryParse(lDts.Rows[0]["L0122"].ToString(), out L0122);
                Int64.TryParse(lDts.Rows[0]["L0123"].ToString(), out L0123);
                Int64.TryParse(lDts.Rows[0]["L0700"].ToString(), out L0700);
                Int64.TryParse(lDts.Rows[0]["L0701"].ToString(), out L0701);
                Int64.TryParse(lDts.Rows[0]["L0702"].ToString(), out L0702);
                Int64.TryParse(lDts.Rows[0]["L0711"].ToString(), out L0711);
                Int64.TryParse(lDts.Rows[0]["L0703"].ToString(), out L0703);
                Int64.TryParse(lDts.Rows[0]["L0066"].ToString(), out L0066);
                Int64.TryParse(lDts.Rows[0]["L0152"].ToString(), out L0152);
                Int64.TryParse(lDts.Rows[0]["L0070"].ToString(), out L0070);
                Int64.TryParse(lDts.Rows[0]["L0595"].ToString(), out L0595);
                Int64.TryParse(lDts.Rows[0]["L0091"].ToString(), out L0091);
                Int64.TryParse(lDts.Rows[0]["L0092"].ToString(), out L0092);
                Int64.TryParse(lDts.Rows[0]["L0093"].ToString(), out L0093);
                Int64.TryParse(lDts.Rows[0]["L0094"].ToString(), out L0094);
                Int64.TryParse(lDts.Rows[0]["L0529"].ToString(), out L0529);
                Int64.TryParse(lDts.Rows[0]["L0530"].ToString(), out L0530);
                Int64.TryParse(lDts.Rows[0]["L0409"].ToString(), out L0409);
                Int64.TryParse(lDts.Rows[0]["L0522"].ToString(), out L0522);
                Int64.TryParse(lDts.Rows[0]["L0526"].ToString(), out L0526);
                Int64.TryParse(lDts.Rows[0]["L0113"].ToString(), out L0113);
                Int64.TryParse(lDts.Rows[0]["L0028"].ToString(), out L0028);
                Int64.TryParse(lDts.Rows[0]["L0548"].ToString(), out L0548);
                Int64.TryParse(lDts.Rows[0]["L0540"].ToString(), out L0540);
                Int64.TryParse(lDts.Rows[0]["L0541"].ToString(), out L0541);
                Int64.TryParse(lDts.Rows[0]["L0549"].ToString(), out L0549);
                Int64.TryParse(lDts.Rows[0]["L0550"].ToString(), out L0550);
                Int64.TryParse(lDts.Rows[0]["L0577"].ToString(), out L0577);
                Int64.TryParse(lDts.Rows[0]["L0032"].ToString(), out L0032);
                Int64.TryParse(lDts.Rows[0]["L0150"].ToString(), out L0150);
                Int64.TryParse(lDts.Rows[0]["L0146"].ToString(), out L0146);
                Int64.TryParse(lDts.Rows[0]["L0752"].ToString(), out L0752);
                Int64.TryParse(lDts.Rows[0]["L0545"].ToString(), out L0545);
                Int64.TryParse(lDts.Rows[0]["L0546"].ToString(), out L0546);
                Int64.TryParse(lDts.Rows[0]["L0710"].ToString(), out L0710);
                Int64.TryParse(lDts.Rows[0]["L0602"].ToString(), out L0602);
                Int64.TryParse(lDts.Rows[0]["L0575"].ToString(), out L0575);
                Int64.TryParse(lDts.Rows[0]["L0576"].ToString(), out L0576);
                Int64.TryParse(lDts.Rows[0]["L0574"].ToString(), out L0574);
                Int64.TryParse(lDts.Rows[0]["L0033"].ToString(), out L0033);
                Int64.TryParse(lDts.Rows[0]["L0580"].ToString(), out L0580);
                Int64.TryParse(lDts.Rows[0]["L0149"].ToString(), out L0149);
                Int64.TryParse(lDts.Rows[0]["L0582"].ToString(), out L0582);
                Int64.TryParse(lDts.Rows[0]["L0085"].ToString(), out L0085);
                Int64.TryParse(lDts.Rows[0]["L0753"].ToString(), out L0753);
                Int64.TryParse(lDts.Rows[0]["L0754"].ToString(), out L0754);
                Int64.TryParse(lDts.Rows[0]["L0551"].ToString(), out L0551);
                Int64.TryParse(lDts.Rows[0]["L0559"].ToString(), out L0559);
                Int64.TryParse(lDts.Rows[0]["L0508"].ToString(), out L0508);
                Int64.TryParse(lDts.Rows[0]["L0533"].ToString(), out L0533);
                Int64.TryParse(lDts.Rows[0]["L0552"].ToString(), out L0552);
                Int64.TryParse(lDts.Rows[0]["L0603"].ToString(), out L0603);
                Int64.TryParse(lDts.Rows[0]["L0507"].ToString(), out L0507);
                Int64.TryParse(lDts.Rows[0]["L0506"].ToString(), out L0506);
                Int64.TryParse(lDts.Rows[0]["L0556"].ToString(), out L0556);
                Int64.TryParse(lDts.Rows[0]["L0557"].ToString(), out L0557);
                Int64.TryParse(lDts.Rows[0]["L0558"].ToString(), out L0558);
                Int64.TryParse(lDts.Rows[0]["L0543"].ToString(), out L0543);
                Int64.TryParse(lDts.Rows[0]["L0573"].ToString(), out L0573);
                Int64.TryParse(lDts.Rows[0]["L0598"].ToString(), out L0598);
                Int64.TryParse(lDts.Rows[0]["L0039"].ToString(), out L0039);
                Int64.TryParse(lDts.Rows[0]["L0554"].ToString(), out L0554);
                Int64.TryParse(lDts.Rows[0]["L0736"].ToString(), out L0736);
                Int64.TryParse(lDts.Rows[0]["L0597"].ToString(), out L0597);
                Int64.TryParse(lDts.Rows[0]["L0555"].ToString(), out L0555);
                Int64.TryParse(lDts.Rows[0]["L0596"].ToString(), out L0596);
                Int64.TryParse(lDts.Rows[0]["L0725"].ToString(), out L0725);
                Int64.TryParse(lDts.Rows[0]["L0737"].ToString(), out L0737);
                Int64.TryParse(lDts.Rows[0]["L0727"].ToString(), out L0727);
                Int64.TryParse(lDts.Rows[0]["L0704"].ToString(), out L0704);
                Int64.TryParse(lDts.Rows[0]["L0705"].ToString(), out L0705);
                Int64.TryParse(lDts.Rows[0]["L0706"].ToString(), out L0706);
                Int64.TryParse(lDts.Rows[0]["L0160"].ToString(), out L0160);
                Int64.TryParse(lDts.Rows[0]["L0161"].ToString(), out L0161);
                Int64.TryParse(lDts.Rows[0]["L0570"].ToString(), out L0570);
                Int64.TryParse(lDts.Rows[0]["L0126"].ToString(), out L0126);
                Int64.TryParse(lDts.Rows[0]["L0128"].ToString(), out L0128);
                Int64.TryParse(lDts.Rows[0]["L0571"].ToString(), out L0571);
                Int64.TryParse(lDts.Rows[0]["L0572"].ToString(), out L0572);
                Int64.TryParse(lDts.Rows[0]["L0568"].ToString(), out L0568);
                Int64.TryParse(lDts.Rows[0]["L0590"].ToString(), out L0590);
                Int64.TryParse(lDts.Rows[0]["L0547"].ToString(), out L0547);
                Int64.TryParse(lDts.Rows[0]["L0570"].ToString(), out L0570);
                Int64.TryParse(lDts.Rows[0]["L0728"].ToString(), out L0728);
                Int64.TryParse(lDts.Rows[0]["L0707"].ToString(), out L0707);
                Int64.TryParse(lDts.Rows[0]["L0073"].ToString(), out L0073);
                Int64.TryParse(lDts.Rows[0]["L0130"].ToString(), out L0130);
                Int64.TryParse(lDts.Rows[0]["L0591"].ToString(), out L0591);
            }
        }
        /// <summary>
        /// Loads the row for the current key into Dts and the fields, and returns the table. Werep
        /// also refreshes Were as a side effect.
        /// </summary>
        public DataTable Recupera()
        {
            ClassBaseDatos lBd = new ClassBaseDatos();
            Dts = lBd.TablaConFiltro(Tabla, "Select * from " + Tabla + Werep());
            Llenaclase();

            return Dts;
        }

        /// <summary>
        /// Returns the previous period as month and year. Month 5 gives month 4 of the same year,
        /// and month 1 gives month 12 of the year before.
        /// </summary>
        private int[] PeriAnt()
        {
            int[] Pe = new int[2];
            Pe[0] = IvaMes;
            Pe[1] = IvaAño;
            if (IvaMes == 1) { Pe[0] = 12; Pe[1] -= 1; }
            else { Pe[0] -= 1; }
            return Pe;
        }
        /// <summary>
        /// Reads the previous period's balance for IvaEmpresa. The DBF source is column L33077 of
        /// IVANUE by DMES, DANO and DRUT, and the SQL source is column L0077 of Ivas. No row or an
        /// unparseable value returns 0.
        /// </summary>
        public Int64 RecuperaRemanente()
        {
            Int64 lvalor = 0;
            int[] Pe = PeriAnt();

            Subruti LCls;
            StringBuilder S = new StringBuilder();
            DataTable Dts=new DataTable();
            if (DBF)
            {
                LCls = new Subruti();
                S.Append("Select L33077 from IVANUE");
                S.Append(" WHERE DMES=" + Pe[0] + " and DANO=" + Pe[1]);
                S.Append(" and DRUT=" + IvaEmpresa);
                Dts = LCls.Tabla(S, ClassParametros.ConexionDbf);
                if (Dts.Rows.Count > 0)
                {
                    Int64.TryParse(Dts.Rows[0]["L33077"].ToString(), out lvalor);
                }
            }
            else 
            {
                // In SQL mode this is the L0077 that Totaliza saved for the previous period, so
                // that month must have been calculated and saved first.
                S.Append("Select L0077 from "+Tabla);
                S.Append(" where IvaEmpresa=" + IvaEmpresa+" and IvaMes="+Pe[0]);
                S.Append(" and IvaAño=" + Pe[1]);
                ClassBaseDatos lBd = new ClassBaseDatos();
                Dts = lBd.TablaConFiltro(S, "");
                if (Dts.Rows.Count > 0)
                {
                    Int64.TryParse(Dts.Rows[0]["L0077"].ToString(), out lvalor);
                }
            }
            return lvalor;
        }
        /// <summary>
        /// Builds the key filter like DevuelveWere and stores it in Were before returning it.
        /// </summary>
        private string Werep()
        {
            Were=" where IvaEmpresa=" + IvaEmpresa + " and IvaMes=" + IvaMes + " and IvaAño=" + IvaAño;
            return Were;
        }

        #endregion

    }


   
}
