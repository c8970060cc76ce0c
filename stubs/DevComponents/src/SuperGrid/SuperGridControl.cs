// Substituto do DevComponents.DotNetBar.SuperGrid (SuperGridControl, GridPanel, GridColumn,
// GridRow, GridCell, GridComboBoxExEditControl): uma grade que liga as linhas de uma DataTable
// (DataSource do PrimaryGrid), mostra-as numa DataGridView interna e edita cada célula com o seu
// editor: texto livre, ou uma caixa de lista (GridComboBoxExEditControl) própria da célula.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;

namespace DevComponents.DotNetBar.SuperGrid
{
    #region SuperGridControl

    public class SuperGridControl : Control
    {
        private readonly DataGridView grade;
        private GridCell celulaEditada;

        /// <summary>
        /// Disparado depois que as linhas do DataSource foram ligadas à grade.
        /// </summary>
        public event EventHandler<GridDataBindingCompleteEventArgs> DataBindingComplete;

        public SuperGridControl()
        {
            PrimaryGrid = new GridPanel(this);
            grade = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                BackgroundColor = Color.White,
                BorderStyle = BorderStyle.None,
                SelectionMode = DataGridViewSelectionMode.CellSelect,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            grade.CellBeginEdit += Grade_CellBeginEdit;
            grade.CellEndEdit += Grade_CellEndEdit;
            grade.CellClick += (s, e) =>
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && !PrimaryGrid.ReadOnly)
                {
                    grade.BeginEdit(true);
                }
            };
            grade.Scroll += (s, e) => FecharEditor();
            Controls.Add(grade);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridPanel PrimaryGrid { get; }

        #region Mostrar as linhas

        /// <summary>
        /// Refaz colunas e linhas da DataGridView a partir do PrimaryGrid.
        /// </summary>
        internal void Mostrar()
        {
            FecharEditor();
            grade.Rows.Clear();
            grade.Columns.Clear();
            grade.ReadOnly = PrimaryGrid.ReadOnly;
            foreach (var coluna in PrimaryGrid.Columns)
            {
                // Every column becomes a plain text column with header sorting turned off, so
                // clicking a header never sorts the rows here, unlike SuperGrid, where header
                // clicks sort by default.
                var c = new DataGridViewTextBoxColumn
                {
                    Name = coluna.Name,
                    HeaderText = string.IsNullOrEmpty(coluna.HeaderText) ? coluna.Name : coluna.HeaderText,
                    Visible = coluna.Visible,
                    ReadOnly = coluna.ReadOnly,
                    SortMode = DataGridViewColumnSortMode.NotSortable
                };
                if (coluna.Width > 0)
                {
                    c.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    c.Width = coluna.Width;
                }
                grade.Columns.Add(c);
            }
            foreach (var linha in PrimaryGrid.Rows)
            {
                grade.Rows.Add(linha.Cells.Select(c => (object)TextoDe(c.Value)).ToArray());
            }
        }

        internal void AtualizarCelula(GridCell celula)
        {
            if (celula.RowIndex < grade.Rows.Count && celula.ColumnIndex < grade.Columns.Count)
            {
                grade.Rows[celula.RowIndex].Cells[celula.ColumnIndex].Value = TextoDe(celula.Value);
            }
        }

        internal void AvisarLigacao()
        {
            DataBindingComplete?.Invoke(this, new GridDataBindingCompleteEventArgs(PrimaryGrid));
        }

        private static string TextoDe(object valor)
        {
            return valor == null || valor == DBNull.Value ? "" : Convert.ToString(valor);
        }

        #endregion

        #region Edição

        private void Grade_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            var celula = PrimaryGrid.GetCell(e.RowIndex, e.ColumnIndex);
            if (celula == null || PrimaryGrid.ReadOnly || celula.GridColumn.ReadOnly)
            {
                e.Cancel = true;
                return;
            }
            // Only a GridComboBoxExEditControl gets its own editor here. Any other EditorType is
            // still created by EditControl, but the cell is edited in the DataGridView's text box
            // as free text, while SuperGrid edits the cell with the control of the given type.
            var lista = celula.EditControl as GridComboBoxExEditControl;
            if (lista != null)
            {
                // A célula de lista edita na sua própria caixa, posta sobre a célula.
                e.Cancel = true;
                FecharEditor();
                celulaEditada = celula;
                lista.Bounds = grade.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                if (lista.Parent != grade)
                {
                    grade.Controls.Add(lista);
                }
                lista.Visible = true;
                lista.BringToFront();
                lista.Focus();
            }
        }

        private void Grade_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var celula = PrimaryGrid.GetCell(e.RowIndex, e.ColumnIndex);
            if (celula != null && !(celula.EditControl is GridComboBoxExEditControl))
            {
                celula.Value = grade.Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? "";
            }
        }

        /// <summary>
        /// A escolha do usuário na caixa de lista vira o valor da célula.
        /// </summary>
        internal void ListaEscolhida(GridComboBoxExEditControl lista)
        {
            if (celulaEditada != null && celulaEditada.EditControl == lista)
            {
                celulaEditada.Value = lista.Text;
            }
            FecharEditor();
        }

        internal void FecharEditor()
        {
            if (celulaEditada?.EditControl is Control editor)
            {
                editor.Visible = false;
            }
            celulaEditada = null;
        }

        #endregion
    }

    #endregion

    #region GridPanel

    /// <summary>
    /// A grade principal: fonte de dados, colunas, linhas e células.
    /// </summary>
    public class GridPanel
    {
        private object dataSource;

        internal GridPanel(SuperGridControl grade)
        {
            SuperGrid = grade;
        }

        public SuperGridControl SuperGrid { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public List<GridRow> Rows { get; } = new List<GridRow>();

        private bool readOnly;
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; SuperGrid.Mostrar(); }
        }

        /// <summary>
        /// Colunas do DataSource sem GridColumn correspondente ganham uma ao ligar.
        /// </summary>
        public bool AutoGenerateColumns { get; set; } = true;

        /// <summary>
        /// Uma DataTable ou DataView: cada linha vira uma GridRow; null esvazia a grade.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                Ligar();
            }
        }

        public GridCell GetCell(int rowIndex, int columnIndex)
        {
            if (rowIndex < 0 || rowIndex >= Rows.Count || columnIndex < 0 || columnIndex >= Rows[rowIndex].Cells.Count)
            {
                return null;
            }
            return Rows[rowIndex].Cells[columnIndex];
        }

        private void Ligar()
        {
            Rows.Clear();
            // Only a DataTable or DataView is bound. Any other source, such as a list of objects
            // or a BindingSource, leaves Rows empty, while SuperGrid binds those sources too.
            // DataBindingComplete is still raised afterwards.
            DataView visao = dataSource as DataView ?? (dataSource as DataTable)?.DefaultView;
            if (visao != null)
            {
                if (AutoGenerateColumns)
                {
                    foreach (DataColumn dc in visao.Table.Columns)
                    {
                        if (!Columns.Any(c => string.Equals(c.Campo, dc.ColumnName, StringComparison.OrdinalIgnoreCase)))
                        {
                            Columns.Add(new GridColumn(dc.ColumnName) { DataPropertyName = dc.ColumnName });
                        }
                    }
                }
                foreach (DataRowView drv in visao)
                {
                    var linha = new GridRow(this, Rows.Count, drv.Row);
                    foreach (var coluna in Columns)
                    {
                        linha.Cells.Add(new GridCell(linha, coluna));
                    }
                    Rows.Add(linha);
                }
            }
            SuperGrid.Mostrar();
            SuperGrid.AvisarLigacao();
        }
    }

    #endregion

    #region Colunas, linhas e células

    public class GridColumn
    {
        public GridColumn()
        {
        }

        public GridColumn(string name)
        {
            Name = name;
        }

        public string Name { get; set; } = "";
        public string DataPropertyName { get; set; } = "";
        public string HeaderText { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool ReadOnly { get; set; }
        public int Width { get; set; }

        /// <summary>
        /// O editor das células da coluna (null: texto livre).
        /// </summary>
        public Type EditorType { get; set; }

        public int ColumnIndex { get; internal set; } = -1;

        internal string Campo
        {
            get { return string.IsNullOrEmpty(DataPropertyName) ? Name : DataPropertyName; }
        }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> colunas = new List<GridColumn>();

        public int Count
        {
            get { return colunas.Count; }
        }

        public GridColumn this[int index]
        {
            get { return colunas[index]; }
        }

        public GridColumn this[string name]
        {
            get { return colunas.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public void Add(GridColumn column)
        {
            column.ColumnIndex = colunas.Count;
            colunas.Add(column);
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return colunas.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return colunas.GetEnumerator();
        }
    }

    public class GridRow
    {
        internal GridRow(GridPanel panel, int index, DataRow dataRow)
        {
            GridPanel = panel;
            Index = index;
            DataItem = dataRow;
        }

        public GridPanel GridPanel { get; }
        public int Index { get; }
        public object DataItem { get; }
        public List<GridCell> Cells { get; } = new List<GridCell>();
    }

    /// <summary>
    /// Célula ligada a um campo da linha de dados; o editor é criado do EditorType da célula
    /// (ou da coluna), um por célula.
    /// </summary>
    public class GridCell
    {
        private Type editorType;
        private object editControl;

        internal GridCell(GridRow row, GridColumn column)
        {
            GridRow = row;
            GridColumn = column;
        }

        public GridRow GridRow { get; }
        public GridColumn GridColumn { get; }

        public int RowIndex
        {
            get { return GridRow.Index; }
        }

        public int ColumnIndex
        {
            get { return GridColumn.ColumnIndex; }
        }

        public object Value
        {
            get
            {
                var linha = GridRow.DataItem as DataRow;
                return linha != null && linha.Table.Columns.Contains(GridColumn.Campo) ? linha[GridColumn.Campo] : null;
            }
            set
            {
                var linha = GridRow.DataItem as DataRow;
                if (linha != null && linha.Table.Columns.Contains(GridColumn.Campo))
                {
                    linha[GridColumn.Campo] = value ?? DBNull.Value;
                }
                GridRow.GridPanel.SuperGrid.AtualizarCelula(this);
            }
        }

        public Type EditorType
        {
            get { return editorType ?? GridColumn.EditorType; }
            set
            {
                editorType = value;
                editControl = null;
            }
        }

        /// <summary>
        /// O editor da célula, criado na primeira leitura (null para texto livre).
        /// </summary>
        public object EditControl
        {
            get
            {
                if (editControl == null && EditorType != null)
                {
                    editControl = Activator.CreateInstance(EditorType);
                    if (editControl is GridComboBoxExEditControl lista)
                    {
                        lista.Grade = GridRow.GridPanel.SuperGrid;
                    }
                }
                return editControl;
            }
        }
    }

    #endregion

    #region Editores e eventos

    /// <summary>
    /// Editor de lista de uma célula: uma ComboBoxEx que liga a sua fonte de dados mesmo fora de
    /// um formulário; a escolha do usuário vira o valor da célula.
    /// </summary>
    public class GridComboBoxExEditControl : ComboBoxEx
    {
        public GridComboBoxExEditControl()
        {
            BindingContext = new BindingContext();
            Visible = false;
            SelectionChangeCommitted += (s, e) => Grade?.ListaEscolhida(this);
            Leave += (s, e) => Grade?.FecharEditor();
        }

        internal SuperGridControl Grade { get; set; }
    }

    public class GridDataBindingCompleteEventArgs : EventArgs
    {
        public GridDataBindingCompleteEventArgs(GridPanel gridPanel)
        {
            GridPanel = gridPanel;
        }

        public GridPanel GridPanel { get; }
    }

    #endregion
}
