namespace Assinatura_PDF.Classes
{
    partial class FrmProntuario
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmProntuario));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.btnSelectCertificate = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.DbGrid = new System.Windows.Forms.DataGridView();
            this.ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NUMERO = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NOME_BENFICIARIO = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EMPRESA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CODIGO_IPA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CLASSIFICACAO = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tipo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ASSINAR_ASO = new System.Windows.Forms.DataGridViewButtonColumn();
            this.label2 = new System.Windows.Forms.Label();
            this.lblCertificadoSelecionado = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.DbGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipText = "Aplicativo de Assinatura";
            this.notifyIcon.BalloonTipTitle = "SOL";
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Selbevan";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(316, 24);
            this.label1.TabIndex = 1;
            this.label1.Text = "Lista de Prontuários para Assinar";
            // 
            // btnSelectCertificate
            // 
            this.btnSelectCertificate.Image = ((System.Drawing.Image)(resources.GetObject("btnSelectCertificate.Image")));
            this.btnSelectCertificate.Location = new System.Drawing.Point(805, 32);
            this.btnSelectCertificate.Name = "btnSelectCertificate";
            this.btnSelectCertificate.Size = new System.Drawing.Size(29, 29);
            this.btnSelectCertificate.TabIndex = 2;
            this.btnSelectCertificate.UseVisualStyleBackColor = true;
            this.btnSelectCertificate.Click += new System.EventHandler(this.btnSelectCertificate_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnRefresh.Image")));
            this.btnRefresh.Location = new System.Drawing.Point(770, 32);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(29, 29);
            this.btnRefresh.TabIndex = 2;
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_ClickAsync);
            // 
            // DbGrid
            // 
            this.DbGrid.AllowUserToAddRows = false;
            this.DbGrid.AllowUserToDeleteRows = false;
            this.DbGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DbGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ID,
            this.NUMERO,
            this.NOME_BENFICIARIO,
            this.EMPRESA,
            this.CODIGO_IPA,
            this.CLASSIFICACAO,
            this.Tipo,
            this.ASSINAR_ASO});
            this.DbGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.DbGrid.Location = new System.Drawing.Point(12, 84);
            this.DbGrid.Name = "DbGrid";
            this.DbGrid.ReadOnly = true;
            this.DbGrid.Size = new System.Drawing.Size(882, 217);
            this.DbGrid.TabIndex = 5;
            this.DbGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DbGrid_CellClick);
            // 
            // ID
            // 
            this.ID.HeaderText = "Código";
            this.ID.Name = "ID";
            this.ID.ReadOnly = true;
            this.ID.Visible = false;
            this.ID.Width = 80;
            // 
            // NUMERO
            // 
            this.NUMERO.HeaderText = "Número";
            this.NUMERO.Name = "NUMERO";
            this.NUMERO.ReadOnly = true;
            // 
            // NOME_BENFICIARIO
            // 
            this.NOME_BENFICIARIO.HeaderText = "Beneficiário";
            this.NOME_BENFICIARIO.Name = "NOME_BENFICIARIO";
            this.NOME_BENFICIARIO.ReadOnly = true;
            this.NOME_BENFICIARIO.Width = 150;
            // 
            // EMPRESA
            // 
            this.EMPRESA.HeaderText = "Empresa";
            this.EMPRESA.Name = "EMPRESA";
            this.EMPRESA.ReadOnly = true;
            this.EMPRESA.Width = 150;
            // 
            // CODIGO_IPA
            // 
            this.CODIGO_IPA.HeaderText = "Código IPA";
            this.CODIGO_IPA.Name = "CODIGO_IPA";
            this.CODIGO_IPA.ReadOnly = true;
            this.CODIGO_IPA.Width = 90;
            // 
            // CLASSIFICACAO
            // 
            this.CLASSIFICACAO.HeaderText = "Classificação";
            this.CLASSIFICACAO.Name = "CLASSIFICACAO";
            this.CLASSIFICACAO.ReadOnly = true;
            // 
            // Tipo
            // 
            this.Tipo.HeaderText = "Tipo";
            this.Tipo.Name = "Tipo";
            this.Tipo.ReadOnly = true;
            // 
            // ASSINAR_ASO
            // 
            this.ASSINAR_ASO.HeaderText = "Documentos";
            this.ASSINAR_ASO.Name = "ASSINAR_ASO";
            this.ASSINAR_ASO.ReadOnly = true;
            this.ASSINAR_ASO.Text = "";
            this.ASSINAR_ASO.Width = 130;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Certificado Selecionado: ";
            // 
            // lblCertificadoSelecionado
            // 
            this.lblCertificadoSelecionado.Location = new System.Drawing.Point(138, 40);
            this.lblCertificadoSelecionado.Name = "lblCertificadoSelecionado";
            this.lblCertificadoSelecionado.Size = new System.Drawing.Size(626, 35);
            this.lblCertificadoSelecionado.TabIndex = 6;
            this.lblCertificadoSelecionado.Text = "Nenhum certificado selecionado.";
            // 
            // FrmProntuario
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(906, 310);
            this.Controls.Add(this.lblCertificadoSelecionado);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.DbGrid);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnSelectCertificate);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmProntuario";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Prontuários";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmProntuario_FormClosed);
            this.Shown += new System.EventHandler(this.FrmProntuario_Shown);
            this.Resize += new System.EventHandler(this.FrmProntuario_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.DbGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSelectCertificate;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.DataGridView DbGrid;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblCertificadoSelecionado;
        private System.Windows.Forms.DataGridViewTextBoxColumn ID;
        private System.Windows.Forms.DataGridViewTextBoxColumn NUMERO;
        private System.Windows.Forms.DataGridViewTextBoxColumn NOME_BENFICIARIO;
        private System.Windows.Forms.DataGridViewTextBoxColumn EMPRESA;
        private System.Windows.Forms.DataGridViewTextBoxColumn CODIGO_IPA;
        private System.Windows.Forms.DataGridViewTextBoxColumn CLASSIFICACAO;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tipo;
        private System.Windows.Forms.DataGridViewButtonColumn ASSINAR_ASO;
    }
}
