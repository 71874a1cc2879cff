namespace SQLMonitor
{
    partial class frmPrincipal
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrincipal));
            this.tmrMonitor = new System.Windows.Forms.Timer(this.components);
            this.stsMonitor = new System.Windows.Forms.StatusStrip();
            this.lblLeituras = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblOcorrencias = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblOcorrenciasUlt = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblAtualizacoesUlt = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblEspaco = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblLegenda = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblExecucao = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblExecucaoLegenda = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblExecutado = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblExecutadoLegenda = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblExecutado1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlMonitoramento = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlTipo = new System.Windows.Forms.Panel();
            this.cboTipo = new System.Windows.Forms.ComboBox();
            this.lblTipo = new System.Windows.Forms.Label();
            this.pnlBanco = new System.Windows.Forms.Panel();
            this.cboBanco = new System.Windows.Forms.ComboBox();
            this.lblBanco = new System.Windows.Forms.Label();
            this.pnlHost = new System.Windows.Forms.Panel();
            this.cboHost = new System.Windows.Forms.ComboBox();
            this.lblHost = new System.Windows.Forms.Label();
            this.pnlPrograma = new System.Windows.Forms.Panel();
            this.cboPrograma = new System.Windows.Forms.ComboBox();
            this.lblPrograma = new System.Windows.Forms.Label();
            this.pnlHostId = new System.Windows.Forms.Panel();
            this.cboHostProcessoId = new System.Windows.Forms.ComboBox();
            this.lblHostProcessoId = new System.Windows.Forms.Label();
            this.pnlSessaoId = new System.Windows.Forms.Panel();
            this.cboSessaoId = new System.Windows.Forms.ComboBox();
            this.lblSessaoId = new System.Windows.Forms.Label();
            this.pnlTempoMinimo = new System.Windows.Forms.Panel();
            this.cboTempoMinimo = new System.Windows.Forms.ComboBox();
            this.lblTempoMinimo = new System.Windows.Forms.Label();
            this.pnlIP = new System.Windows.Forms.Panel();
            this.cboIP = new System.Windows.Forms.ComboBox();
            this.lblIP = new System.Windows.Forms.Label();
            this.cboConexao = new System.Windows.Forms.ComboBox();
            this.btnConectar = new System.Windows.Forms.Button();
            this.lblConexao = new System.Windows.Forms.Label();
            this.btnMonitorar = new System.Windows.Forms.Button();
            this.splMonitoramento = new System.Windows.Forms.SplitContainer();
            this.lblResultados = new System.Windows.Forms.Label();
            this.grdMonitor = new System.Windows.Forms.DataGridView();
            this.splSQLComando = new System.Windows.Forms.SplitContainer();
            this.lblSQLComando = new System.Windows.Forms.Label();
            this.txtSQLComando = new System.Windows.Forms.TextBox();
            this.grdExecucoes = new System.Windows.Forms.DataGridView();
            this.colPosIni = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPosFin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExecucao = new System.Windows.Forms.DataGridViewLinkColumn();
            this.colServidorDecorridoTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colServidorDecorrido = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colClienteDecorridoTotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colClienteDecorrido = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblExecucoes = new System.Windows.Forms.Label();
            this.chkVisivelSempre = new System.Windows.Forms.CheckBox();
            this.tmrSituacao = new System.Windows.Forms.Timer(this.components);
            this.stsMonitor.SuspendLayout();
            this.pnlMonitoramento.SuspendLayout();
            this.pnlTipo.SuspendLayout();
            this.pnlBanco.SuspendLayout();
            this.pnlHost.SuspendLayout();
            this.pnlPrograma.SuspendLayout();
            this.pnlHostId.SuspendLayout();
            this.pnlSessaoId.SuspendLayout();
            this.pnlTempoMinimo.SuspendLayout();
            this.pnlIP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splMonitoramento)).BeginInit();
            this.splMonitoramento.Panel1.SuspendLayout();
            this.splMonitoramento.Panel2.SuspendLayout();
            this.splMonitoramento.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdMonitor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splSQLComando)).BeginInit();
            this.splSQLComando.Panel1.SuspendLayout();
            this.splSQLComando.Panel2.SuspendLayout();
            this.splSQLComando.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdExecucoes)).BeginInit();
            this.SuspendLayout();
            // 
            // tmrMonitor
            // 
            this.tmrMonitor.Interval = 1;
            this.tmrMonitor.Tick += new System.EventHandler(this.tmrMonitor_Tick);
            // 
            // stsMonitor
            // 
            this.stsMonitor.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.stsMonitor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblLeituras,
            this.lblOcorrencias,
            this.lblOcorrenciasUlt,
            this.lblAtualizacoesUlt,
            this.lblEspaco,
            this.lblLegenda,
            this.lblExecucao,
            this.lblExecucaoLegenda,
            this.lblExecutado,
            this.lblExecutadoLegenda,
            this.lblExecutado1});
            this.stsMonitor.Location = new System.Drawing.Point(0, 671);
            this.stsMonitor.Name = "stsMonitor";
            this.stsMonitor.Padding = new System.Windows.Forms.Padding(1, 0, 18, 0);
            this.stsMonitor.Size = new System.Drawing.Size(980, 30);
            this.stsMonitor.TabIndex = 6;
            this.stsMonitor.Text = "statusStrip1";
            // 
            // lblLeituras
            // 
            this.lblLeituras.Name = "lblLeituras";
            this.lblLeituras.Size = new System.Drawing.Size(116, 24);
            this.lblLeituras.Text = "Leituras totais: 0";
            // 
            // lblOcorrencias
            // 
            this.lblOcorrencias.Name = "lblOcorrencias";
            this.lblOcorrencias.Size = new System.Drawing.Size(143, 24);
            this.lblOcorrencias.Text = "Ocorrências totais: 0";
            // 
            // lblOcorrenciasUlt
            // 
            this.lblOcorrenciasUlt.Name = "lblOcorrenciasUlt";
            this.lblOcorrenciasUlt.Size = new System.Drawing.Size(176, 24);
            this.lblOcorrenciasUlt.Text = "Últ. ocorrências válidas: 0";
            // 
            // lblAtualizacoesUlt
            // 
            this.lblAtualizacoesUlt.Name = "lblAtualizacoesUlt";
            this.lblAtualizacoesUlt.Size = new System.Drawing.Size(182, 24);
            this.lblAtualizacoesUlt.Text = "Últ. atualizações válidas: 0";
            // 
            // lblEspaco
            // 
            this.lblEspaco.Name = "lblEspaco";
            this.lblEspaco.Size = new System.Drawing.Size(56, 24);
            this.lblEspaco.Spring = true;
            this.lblEspaco.Text = "   ";
            // 
            // lblLegenda
            // 
            this.lblLegenda.Name = "lblLegenda";
            this.lblLegenda.Size = new System.Drawing.Size(81, 24);
            this.lblLegenda.Text = "   Legenda:";
            // 
            // lblExecucao
            // 
            this.lblExecucao.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.lblExecucao.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)));
            this.lblExecucao.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.lblExecucao.Name = "lblExecucao";
            this.lblExecucao.Size = new System.Drawing.Size(29, 24);
            this.lblExecucao.Text = "    ";
            // 
            // lblExecucaoLegenda
            // 
            this.lblExecucaoLegenda.Name = "lblExecucaoLegenda";
            this.lblExecucaoLegenda.Size = new System.Drawing.Size(71, 24);
            this.lblExecucaoLegenda.Text = "Execução";
            // 
            // lblExecutado
            // 
            this.lblExecutado.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblExecutado.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)));
            this.lblExecutado.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.lblExecutado.Name = "lblExecutado";
            this.lblExecutado.Size = new System.Drawing.Size(29, 24);
            this.lblExecutado.Text = "    ";
            // 
            // lblExecutadoLegenda
            // 
            this.lblExecutadoLegenda.Name = "lblExecutadoLegenda";
            this.lblExecutadoLegenda.Size = new System.Drawing.Size(78, 24);
            this.lblExecutadoLegenda.Text = "Executado";
            // 
            // lblExecutado1
            // 
            this.lblExecutado1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblExecutado1.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)));
            this.lblExecutado1.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.lblExecutado1.Name = "lblExecutado1";
            this.lblExecutado1.Size = new System.Drawing.Size(29, 24);
            this.lblExecutado1.Text = "    ";
            this.lblExecutado1.Visible = false;
            // 
            // pnlMonitoramento
            // 
            this.pnlMonitoramento.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMonitoramento.AutoScroll = true;
            this.pnlMonitoramento.Controls.Add(this.pnlTipo);
            this.pnlMonitoramento.Controls.Add(this.pnlBanco);
            this.pnlMonitoramento.Controls.Add(this.pnlHost);
            this.pnlMonitoramento.Controls.Add(this.pnlPrograma);
            this.pnlMonitoramento.Controls.Add(this.pnlHostId);
            this.pnlMonitoramento.Controls.Add(this.pnlSessaoId);
            this.pnlMonitoramento.Controls.Add(this.pnlTempoMinimo);
            this.pnlMonitoramento.Controls.Add(this.pnlIP);
            this.pnlMonitoramento.Enabled = false;
            this.pnlMonitoramento.Location = new System.Drawing.Point(4, 36);
            this.pnlMonitoramento.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMonitoramento.Name = "pnlMonitoramento";
            this.pnlMonitoramento.Padding = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.pnlMonitoramento.Size = new System.Drawing.Size(856, 100);
            this.pnlMonitoramento.TabIndex = 3;
            // 
            // pnlTipo
            // 
            this.pnlTipo.Controls.Add(this.cboTipo);
            this.pnlTipo.Controls.Add(this.lblTipo);
            this.pnlTipo.Location = new System.Drawing.Point(0, 0);
            this.pnlTipo.Margin = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.pnlTipo.Name = "pnlTipo";
            this.pnlTipo.Size = new System.Drawing.Size(250, 28);
            this.pnlTipo.TabIndex = 0;
            // 
            // cboTipo
            // 
            this.cboTipo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTipo.FormattingEnabled = true;
            this.cboTipo.Items.AddRange(new object[] {
            "Requisição",
            "Estatística"});
            this.cboTipo.Location = new System.Drawing.Point(116, 0);
            this.cboTipo.Margin = new System.Windows.Forms.Padding(4);
            this.cboTipo.Name = "cboTipo";
            this.cboTipo.Size = new System.Drawing.Size(132, 25);
            this.cboTipo.TabIndex = 1;
            // 
            // lblTipo
            // 
            this.lblTipo.AutoSize = true;
            this.lblTipo.Location = new System.Drawing.Point(0, 4);
            this.lblTipo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTipo.Name = "lblTipo";
            this.lblTipo.Size = new System.Drawing.Size(109, 17);
            this.lblTipo.TabIndex = 0;
            this.lblTipo.Text = "Tipo monitoram.";
            // 
            // pnlBanco
            // 
            this.pnlBanco.Controls.Add(this.cboBanco);
            this.pnlBanco.Controls.Add(this.lblBanco);
            this.pnlBanco.Location = new System.Drawing.Point(255, 0);
            this.pnlBanco.Margin = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.pnlBanco.Name = "pnlBanco";
            this.pnlBanco.Size = new System.Drawing.Size(250, 28);
            this.pnlBanco.TabIndex = 1;
            // 
            // cboBanco
            // 
            this.cboBanco.FormattingEnabled = true;
            this.cboBanco.Location = new System.Drawing.Point(116, 0);
            this.cboBanco.Margin = new System.Windows.Forms.Padding(4);
            this.cboBanco.Name = "cboBanco";
            this.cboBanco.Size = new System.Drawing.Size(132, 25);
            this.cboBanco.TabIndex = 1;
            // 
            // lblBanco
            // 
            this.lblBanco.AutoSize = true;
            this.lblBanco.Location = new System.Drawing.Point(0, 4);
            this.lblBanco.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblBanco.Name = "lblBanco";
            this.lblBanco.Size = new System.Drawing.Size(106, 17);
            this.lblBanco.TabIndex = 0;
            this.lblBanco.Text = "Nome do banco";
            // 
            // pnlHost
            // 
            this.pnlHost.Controls.Add(this.cboHost);
            this.pnlHost.Controls.Add(this.lblHost);
            this.pnlHost.Location = new System.Drawing.Point(510, 0);
            this.pnlHost.Margin = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.pnlHost.Name = "pnlHost";
            this.pnlHost.Size = new System.Drawing.Size(250, 28);
            this.pnlHost.TabIndex = 2;
            // 
            // cboHost
            // 
            this.cboHost.FormattingEnabled = true;
            this.cboHost.Location = new System.Drawing.Point(116, 0);
            this.cboHost.Margin = new System.Windows.Forms.Padding(4);
            this.cboHost.Name = "cboHost";
            this.cboHost.Size = new System.Drawing.Size(132, 25);
            this.cboHost.TabIndex = 1;
            // 
            // lblHost
            // 
            this.lblHost.AutoSize = true;
            this.lblHost.Location = new System.Drawing.Point(0, 5);
            this.lblHost.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new System.Drawing.Size(95, 17);
            this.lblHost.TabIndex = 0;
            this.lblHost.Text = "Nome do host";
            // 
            // pnlPrograma
            // 
            this.pnlPrograma.Controls.Add(this.cboPrograma);
            this.pnlPrograma.Controls.Add(this.lblPrograma);
            this.pnlPrograma.Location = new System.Drawing.Point(0, 33);
            this.pnlPrograma.Margin = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.pnlPrograma.Name = "pnlPrograma";
            this.pnlPrograma.Size = new System.Drawing.Size(250, 28);
            this.pnlPrograma.TabIndex = 3;
            // 
            // cboPrograma
            // 
            this.cboPrograma.FormattingEnabled = true;
            this.cboPrograma.Location = new System.Drawing.Point(116, 0);
            this.cboPrograma.Margin = new System.Windows.Forms.Padding(4);
            this.cboPrograma.Name = "cboPrograma";
            this.cboPrograma.Size = new System.Drawing.Size(132, 25);
            this.cboPrograma.TabIndex = 1;
            // 
            // lblPrograma
            // 
            this.lblPrograma.AutoSize = true;
            this.lblPrograma.Location = new System.Drawing.Point(0, 4);
            this.lblPrograma.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPrograma.Name = "lblPrograma";
            this.lblPrograma.Size = new System.Drawing.Size(108, 17);
            this.lblPrograma.TabIndex = 0;
            this.lblPrograma.Text = "Nome programa";
            // 
            // pnlHostId
            // 
            this.pnlHostId.Controls.Add(this.cboHostProcessoId);
            this.pnlHostId.Controls.Add(this.lblHostProcessoId);
            this.pnlHostId.Location = new System.Drawing.Point(255, 33);
            this.pnlHostId.Margin = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.pnlHostId.Name = "pnlHostId";
            this.pnlHostId.Size = new System.Drawing.Size(250, 28);
            this.pnlHostId.TabIndex = 4;
            // 
            // cboHostProcessoId
            // 
            this.cboHostProcessoId.FormattingEnabled = true;
            this.cboHostProcessoId.Location = new System.Drawing.Point(116, 0);
            this.cboHostProcessoId.Margin = new System.Windows.Forms.Padding(4);
            this.cboHostProcessoId.Name = "cboHostProcessoId";
            this.cboHostProcessoId.Size = new System.Drawing.Size(132, 25);
            this.cboHostProcessoId.TabIndex = 1;
            // 
            // lblHostProcessoId
            // 
            this.lblHostProcessoId.AutoSize = true;
            this.lblHostProcessoId.Location = new System.Drawing.Point(0, 4);
            this.lblHostProcessoId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblHostProcessoId.Name = "lblHostProcessoId";
            this.lblHostProcessoId.Size = new System.Drawing.Size(110, 17);
            this.lblHostProcessoId.TabIndex = 0;
            this.lblHostProcessoId.Text = "Id processo host";
            // 
            // pnlSessaoId
            // 
            this.pnlSessaoId.Controls.Add(this.cboSessaoId);
            this.pnlSessaoId.Controls.Add(this.lblSessaoId);
            this.pnlSessaoId.Location = new System.Drawing.Point(510, 33);
            this.pnlSessaoId.Margin = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.pnlSessaoId.Name = "pnlSessaoId";
            this.pnlSessaoId.Size = new System.Drawing.Size(250, 28);
            this.pnlSessaoId.TabIndex = 5;
            // 
            // cboSessaoId
            // 
            this.cboSessaoId.FormattingEnabled = true;
            this.cboSessaoId.Location = new System.Drawing.Point(116, 0);
            this.cboSessaoId.Margin = new System.Windows.Forms.Padding(4);
            this.cboSessaoId.Name = "cboSessaoId";
            this.cboSessaoId.Size = new System.Drawing.Size(132, 25);
            this.cboSessaoId.TabIndex = 1;
            // 
            // lblSessaoId
            // 
            this.lblSessaoId.AutoSize = true;
            this.lblSessaoId.Location = new System.Drawing.Point(0, 4);
            this.lblSessaoId.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSessaoId.Name = "lblSessaoId";
            this.lblSessaoId.Size = new System.Drawing.Size(83, 17);
            this.lblSessaoId.TabIndex = 0;
            this.lblSessaoId.Text = "Id da sessão";
            // 
            // pnlTempoMinimo
            // 
            this.pnlTempoMinimo.Controls.Add(this.cboTempoMinimo);
            this.pnlTempoMinimo.Controls.Add(this.lblTempoMinimo);
            this.pnlTempoMinimo.Location = new System.Drawing.Point(0, 66);
            this.pnlTempoMinimo.Margin = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.pnlTempoMinimo.Name = "pnlTempoMinimo";
            this.pnlTempoMinimo.Size = new System.Drawing.Size(250, 28);
            this.pnlTempoMinimo.TabIndex = 6;
            // 
            // cboTempoMinimo
            // 
            this.cboTempoMinimo.FormattingEnabled = true;
            this.cboTempoMinimo.Items.AddRange(new object[] {
            "",
            "100",
            "1000",
            "3000",
            "10000",
            "60000"});
            this.cboTempoMinimo.Location = new System.Drawing.Point(116, 0);
            this.cboTempoMinimo.Margin = new System.Windows.Forms.Padding(4);
            this.cboTempoMinimo.Name = "cboTempoMinimo";
            this.cboTempoMinimo.Size = new System.Drawing.Size(132, 25);
            this.cboTempoMinimo.TabIndex = 1;
            // 
            // lblTempoMinimo
            // 
            this.lblTempoMinimo.AutoSize = true;
            this.lblTempoMinimo.Location = new System.Drawing.Point(0, 4);
            this.lblTempoMinimo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTempoMinimo.Name = "lblTempoMinimo";
            this.lblTempoMinimo.Size = new System.Drawing.Size(113, 17);
            this.lblTempoMinimo.TabIndex = 0;
            this.lblTempoMinimo.Text = "Tempo mín. (ms)";
            // 
            // pnlIP
            // 
            this.pnlIP.Controls.Add(this.cboIP);
            this.pnlIP.Controls.Add(this.lblIP);
            this.pnlIP.Location = new System.Drawing.Point(255, 66);
            this.pnlIP.Margin = new System.Windows.Forms.Padding(0, 0, 5, 5);
            this.pnlIP.Name = "pnlIP";
            this.pnlIP.Size = new System.Drawing.Size(250, 28);
            this.pnlIP.TabIndex = 7;
            // 
            // cboIP
            // 
            this.cboIP.FormattingEnabled = true;
            this.cboIP.Location = new System.Drawing.Point(116, 0);
            this.cboIP.Margin = new System.Windows.Forms.Padding(4);
            this.cboIP.Name = "cboIP";
            this.cboIP.Size = new System.Drawing.Size(132, 25);
            this.cboIP.TabIndex = 1;
            // 
            // lblIP
            // 
            this.lblIP.AutoSize = true;
            this.lblIP.Location = new System.Drawing.Point(0, 4);
            this.lblIP.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new System.Drawing.Size(71, 17);
            this.lblIP.TabIndex = 0;
            this.lblIP.Text = "IP do host";
            // 
            // cboConexao
            // 
            this.cboConexao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboConexao.FormattingEnabled = true;
            this.cboConexao.Items.AddRange(new object[] {
            "Data source=192.168.9.240",
            "Data source=192.168.9.240; Initial catalog=master; User id=usuario; Password=senha",
            "Data source=192.168.9.240; Initial catalog=master; Integrated security=true"});
            this.cboConexao.Location = new System.Drawing.Point(120, 4);
            this.cboConexao.Margin = new System.Windows.Forms.Padding(4);
            this.cboConexao.Name = "cboConexao";
            this.cboConexao.Size = new System.Drawing.Size(740, 25);
            this.cboConexao.TabIndex = 1;
            this.cboConexao.Text = "Data source=192.168.9.240";
            // 
            // btnConectar
            // 
            this.btnConectar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConectar.Location = new System.Drawing.Point(864, 4);
            this.btnConectar.Margin = new System.Windows.Forms.Padding(4);
            this.btnConectar.Name = "btnConectar";
            this.btnConectar.Size = new System.Drawing.Size(108, 30);
            this.btnConectar.TabIndex = 2;
            this.btnConectar.Text = "Conectar";
            this.btnConectar.UseVisualStyleBackColor = true;
            this.btnConectar.Click += new System.EventHandler(this.btnConectar_Click);
            // 
            // lblConexao
            // 
            this.lblConexao.AutoSize = true;
            this.lblConexao.Location = new System.Drawing.Point(4, 8);
            this.lblConexao.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblConexao.Name = "lblConexao";
            this.lblConexao.Size = new System.Drawing.Size(101, 17);
            this.lblConexao.TabIndex = 0;
            this.lblConexao.Text = "Texto conexão";
            // 
            // btnMonitorar
            // 
            this.btnMonitorar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMonitorar.Enabled = false;
            this.btnMonitorar.Location = new System.Drawing.Point(864, 64);
            this.btnMonitorar.Margin = new System.Windows.Forms.Padding(4);
            this.btnMonitorar.Name = "btnMonitorar";
            this.btnMonitorar.Size = new System.Drawing.Size(108, 31);
            this.btnMonitorar.TabIndex = 4;
            this.btnMonitorar.Text = "Monitorar";
            this.btnMonitorar.UseVisualStyleBackColor = true;
            this.btnMonitorar.Click += new System.EventHandler(this.btnMonitorar_Click);
            // 
            // splMonitoramento
            // 
            this.splMonitoramento.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splMonitoramento.Location = new System.Drawing.Point(5, 110);
            this.splMonitoramento.Margin = new System.Windows.Forms.Padding(4);
            this.splMonitoramento.Name = "splMonitoramento";
            this.splMonitoramento.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splMonitoramento.Panel1
            // 
            this.splMonitoramento.Panel1.Controls.Add(this.lblResultados);
            this.splMonitoramento.Panel1.Controls.Add(this.grdMonitor);
            // 
            // splMonitoramento.Panel2
            // 
            this.splMonitoramento.Panel2.Controls.Add(this.splSQLComando);
            this.splMonitoramento.Size = new System.Drawing.Size(965, 560);
            this.splMonitoramento.SplitterDistance = 348;
            this.splMonitoramento.SplitterWidth = 5;
            this.splMonitoramento.TabIndex = 5;
            // 
            // lblResultados
            // 
            this.lblResultados.AutoSize = true;
            this.lblResultados.Location = new System.Drawing.Point(0, 0);
            this.lblResultados.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblResultados.Name = "lblResultados";
            this.lblResultados.Size = new System.Drawing.Size(74, 17);
            this.lblResultados.TabIndex = 20;
            this.lblResultados.Text = "Resultados";
            // 
            // grdMonitor
            // 
            this.grdMonitor.AllowUserToAddRows = false;
            this.grdMonitor.AllowUserToDeleteRows = false;
            this.grdMonitor.AllowUserToOrderColumns = true;
            this.grdMonitor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdMonitor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdMonitor.Location = new System.Drawing.Point(0, 20);
            this.grdMonitor.Margin = new System.Windows.Forms.Padding(4);
            this.grdMonitor.Name = "grdMonitor";
            this.grdMonitor.ReadOnly = true;
            this.grdMonitor.RowHeadersWidth = 51;
            this.grdMonitor.Size = new System.Drawing.Size(965, 324);
            this.grdMonitor.TabIndex = 19;
            this.grdMonitor.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdMonitor_CellClick);
            this.grdMonitor.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdMonitor_CellDoubleClick);
            this.grdMonitor.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grdMonitor_CellFormatting);
            // 
            // splSQLComando
            // 
            this.splSQLComando.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splSQLComando.Location = new System.Drawing.Point(0, 0);
            this.splSQLComando.Margin = new System.Windows.Forms.Padding(4);
            this.splSQLComando.Name = "splSQLComando";
            // 
            // splSQLComando.Panel1
            // 
            this.splSQLComando.Panel1.Controls.Add(this.lblSQLComando);
            this.splSQLComando.Panel1.Controls.Add(this.txtSQLComando);
            // 
            // splSQLComando.Panel2
            // 
            this.splSQLComando.Panel2.Controls.Add(this.grdExecucoes);
            this.splSQLComando.Panel2.Controls.Add(this.lblExecucoes);
            this.splSQLComando.Size = new System.Drawing.Size(965, 207);
            this.splSQLComando.SplitterDistance = 691;
            this.splSQLComando.SplitterWidth = 5;
            this.splSQLComando.TabIndex = 0;
            // 
            // lblSQLComando
            // 
            this.lblSQLComando.AutoSize = true;
            this.lblSQLComando.Location = new System.Drawing.Point(0, 0);
            this.lblSQLComando.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSQLComando.Name = "lblSQLComando";
            this.lblSQLComando.Size = new System.Drawing.Size(97, 17);
            this.lblSQLComando.TabIndex = 5;
            this.lblSQLComando.Text = "Comando SQL";
            // 
            // txtSQLComando
            // 
            this.txtSQLComando.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSQLComando.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSQLComando.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.txtSQLComando.HideSelection = false;
            this.txtSQLComando.Location = new System.Drawing.Point(0, 20);
            this.txtSQLComando.Margin = new System.Windows.Forms.Padding(4);
            this.txtSQLComando.Multiline = true;
            this.txtSQLComando.Name = "txtSQLComando";
            this.txtSQLComando.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtSQLComando.Size = new System.Drawing.Size(688, 184);
            this.txtSQLComando.TabIndex = 4;
            this.txtSQLComando.WordWrap = false;
            // 
            // grdExecucoes
            // 
            this.grdExecucoes.AllowUserToAddRows = false;
            this.grdExecucoes.AllowUserToDeleteRows = false;
            this.grdExecucoes.AllowUserToOrderColumns = true;
            this.grdExecucoes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdExecucoes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdExecucoes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPosIni,
            this.colPosFin,
            this.colExecucao,
            this.colServidorDecorridoTotal,
            this.colServidorDecorrido,
            this.colClienteDecorridoTotal,
            this.colClienteDecorrido});
            this.grdExecucoes.Location = new System.Drawing.Point(0, 20);
            this.grdExecucoes.Margin = new System.Windows.Forms.Padding(4);
            this.grdExecucoes.Name = "grdExecucoes";
            this.grdExecucoes.ReadOnly = true;
            this.grdExecucoes.RowHeadersWidth = 51;
            this.grdExecucoes.Size = new System.Drawing.Size(263, 184);
            this.grdExecucoes.TabIndex = 7;
            this.grdExecucoes.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdExecucoes_CellClick);
            this.grdExecucoes.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdExecucoes_CellDoubleClick);
            // 
            // colPosIni
            // 
            this.colPosIni.DataPropertyName = "PosIni";
            this.colPosIni.HeaderText = "Ini.";
            this.colPosIni.MinimumWidth = 6;
            this.colPosIni.Name = "colPosIni";
            this.colPosIni.ReadOnly = true;
            this.colPosIni.Visible = false;
            this.colPosIni.Width = 125;
            // 
            // colPosFin
            // 
            this.colPosFin.DataPropertyName = "PosFin";
            this.colPosFin.HeaderText = "Fin.";
            this.colPosFin.MinimumWidth = 6;
            this.colPosFin.Name = "colPosFin";
            this.colPosFin.ReadOnly = true;
            this.colPosFin.Visible = false;
            this.colPosFin.Width = 125;
            // 
            // colExecucao
            // 
            this.colExecucao.DataPropertyName = "Execucao";
            this.colExecucao.HeaderText = "Execução";
            this.colExecucao.MinimumWidth = 6;
            this.colExecucao.Name = "colExecucao";
            this.colExecucao.ReadOnly = true;
            this.colExecucao.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colExecucao.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colExecucao.Width = 125;
            // 
            // colServidorDecorridoTotal
            // 
            this.colServidorDecorridoTotal.DataPropertyName = "ServidorDecorridoTotal";
            this.colServidorDecorridoTotal.HeaderText = "Decorrido serv.";
            this.colServidorDecorridoTotal.MinimumWidth = 6;
            this.colServidorDecorridoTotal.Name = "colServidorDecorridoTotal";
            this.colServidorDecorridoTotal.ReadOnly = true;
            this.colServidorDecorridoTotal.Width = 125;
            // 
            // colServidorDecorrido
            // 
            this.colServidorDecorrido.DataPropertyName = "ServidorDecorrido";
            this.colServidorDecorrido.HeaderText = "Execução dec. serv.";
            this.colServidorDecorrido.MinimumWidth = 6;
            this.colServidorDecorrido.Name = "colServidorDecorrido";
            this.colServidorDecorrido.ReadOnly = true;
            this.colServidorDecorrido.Width = 125;
            // 
            // colClienteDecorridoTotal
            // 
            this.colClienteDecorridoTotal.DataPropertyName = "ClienteDecorridoTotal";
            this.colClienteDecorridoTotal.HeaderText = "Decorrido cli.";
            this.colClienteDecorridoTotal.MinimumWidth = 6;
            this.colClienteDecorridoTotal.Name = "colClienteDecorridoTotal";
            this.colClienteDecorridoTotal.ReadOnly = true;
            this.colClienteDecorridoTotal.Width = 125;
            // 
            // colClienteDecorrido
            // 
            this.colClienteDecorrido.DataPropertyName = "ClienteDecorrido";
            this.colClienteDecorrido.HeaderText = "Execução dec. cli.";
            this.colClienteDecorrido.MinimumWidth = 6;
            this.colClienteDecorrido.Name = "colClienteDecorrido";
            this.colClienteDecorrido.ReadOnly = true;
            this.colClienteDecorrido.Width = 125;
            // 
            // lblExecucoes
            // 
            this.lblExecucoes.AutoSize = true;
            this.lblExecucoes.Location = new System.Drawing.Point(0, 0);
            this.lblExecucoes.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblExecucoes.Name = "lblExecucoes";
            this.lblExecucoes.Size = new System.Drawing.Size(148, 17);
            this.lblExecucoes.TabIndex = 6;
            this.lblExecucoes.Text = "Histórico de execuções";
            // 
            // chkVisivelSempre
            // 
            this.chkVisivelSempre.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkVisivelSempre.AutoSize = true;
            this.chkVisivelSempre.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkVisivelSempre.Location = new System.Drawing.Point(868, 40);
            this.chkVisivelSempre.Margin = new System.Windows.Forms.Padding(4);
            this.chkVisivelSempre.Name = "chkVisivelSempre";
            this.chkVisivelSempre.Size = new System.Drawing.Size(105, 18);
            this.chkVisivelSempre.TabIndex = 18;
            this.chkVisivelSempre.Text = "Sempre visível";
            this.chkVisivelSempre.UseVisualStyleBackColor = true;
            this.chkVisivelSempre.CheckedChanged += new System.EventHandler(this.chkVisivelSempre_CheckedChanged);
            // 
            // tmrSituacao
            // 
            this.tmrSituacao.Enabled = true;
            this.tmrSituacao.Interval = 1000;
            this.tmrSituacao.Tick += new System.EventHandler(this.tmrSituacao_Tick);
            // 
            // frmPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(980, 701);
            this.Controls.Add(this.chkVisivelSempre);
            this.Controls.Add(this.pnlMonitoramento);
            this.Controls.Add(this.splMonitoramento);
            this.Controls.Add(this.cboConexao);
            this.Controls.Add(this.btnConectar);
            this.Controls.Add(this.lblConexao);
            this.Controls.Add(this.btnMonitorar);
            this.Controls.Add(this.stsMonitor);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(996, 738);
            this.Name = "frmPrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SQL Monitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmPrincipal_FormClosing);
            this.Load += new System.EventHandler(this.frmPrincipal_Load);
            this.stsMonitor.ResumeLayout(false);
            this.stsMonitor.PerformLayout();
            this.pnlMonitoramento.ResumeLayout(false);
            this.pnlTipo.ResumeLayout(false);
            this.pnlTipo.PerformLayout();
            this.pnlBanco.ResumeLayout(false);
            this.pnlBanco.PerformLayout();
            this.pnlHost.ResumeLayout(false);
            this.pnlHost.PerformLayout();
            this.pnlPrograma.ResumeLayout(false);
            this.pnlPrograma.PerformLayout();
            this.pnlHostId.ResumeLayout(false);
            this.pnlHostId.PerformLayout();
            this.pnlSessaoId.ResumeLayout(false);
            this.pnlSessaoId.PerformLayout();
            this.pnlTempoMinimo.ResumeLayout(false);
            this.pnlTempoMinimo.PerformLayout();
            this.pnlIP.ResumeLayout(false);
            this.pnlIP.PerformLayout();
            this.splMonitoramento.Panel1.ResumeLayout(false);
            this.splMonitoramento.Panel1.PerformLayout();
            this.splMonitoramento.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splMonitoramento)).EndInit();
            this.splMonitoramento.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdMonitor)).EndInit();
            this.splSQLComando.Panel1.ResumeLayout(false);
            this.splSQLComando.Panel1.PerformLayout();
            this.splSQLComando.Panel2.ResumeLayout(false);
            this.splSQLComando.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splSQLComando)).EndInit();
            this.splSQLComando.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdExecucoes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Timer tmrMonitor;
        private System.Windows.Forms.StatusStrip stsMonitor;
        private System.Windows.Forms.ToolStripStatusLabel lblLeituras;
        private System.Windows.Forms.ToolStripStatusLabel lblOcorrencias;
        private System.Windows.Forms.ToolStripStatusLabel lblOcorrenciasUlt;
        private System.Windows.Forms.ToolStripStatusLabel lblAtualizacoesUlt;
        private System.Windows.Forms.FlowLayoutPanel pnlMonitoramento;
        private System.Windows.Forms.Panel pnlTipo;
        private System.Windows.Forms.ComboBox cboTipo;
        private System.Windows.Forms.Label lblTipo;
        private System.Windows.Forms.Panel pnlBanco;
        private System.Windows.Forms.ComboBox cboBanco;
        private System.Windows.Forms.Label lblBanco;
        private System.Windows.Forms.Panel pnlHost;
        private System.Windows.Forms.ComboBox cboHost;
        private System.Windows.Forms.Label lblHost;
        private System.Windows.Forms.Panel pnlPrograma;
        private System.Windows.Forms.ComboBox cboPrograma;
        private System.Windows.Forms.Label lblPrograma;
        private System.Windows.Forms.Panel pnlHostId;
        private System.Windows.Forms.ComboBox cboHostProcessoId;
        private System.Windows.Forms.Label lblHostProcessoId;
        private System.Windows.Forms.ComboBox cboConexao;
        private System.Windows.Forms.Button btnConectar;
        private System.Windows.Forms.Label lblConexao;
        private System.Windows.Forms.Button btnMonitorar;
        private System.Windows.Forms.SplitContainer splMonitoramento;
        private System.Windows.Forms.Label lblResultados;
        private System.Windows.Forms.DataGridView grdMonitor;
        private System.Windows.Forms.Panel pnlSessaoId;
        private System.Windows.Forms.ComboBox cboSessaoId;
        private System.Windows.Forms.Label lblSessaoId;
        private System.Windows.Forms.CheckBox chkVisivelSempre;
        private System.Windows.Forms.Timer tmrSituacao;
        private System.Windows.Forms.ToolStripStatusLabel lblExecucao;
        private System.Windows.Forms.ToolStripStatusLabel lblExecucaoLegenda;
        private System.Windows.Forms.ToolStripStatusLabel lblExecutado;
        private System.Windows.Forms.ToolStripStatusLabel lblExecutadoLegenda;
        private System.Windows.Forms.ToolStripStatusLabel lblLegenda;
        private System.Windows.Forms.ToolStripStatusLabel lblEspaco;
        private System.Windows.Forms.Panel pnlTempoMinimo;
        private System.Windows.Forms.ComboBox cboTempoMinimo;
        private System.Windows.Forms.Label lblTempoMinimo;
        private System.Windows.Forms.Panel pnlIP;
        private System.Windows.Forms.ComboBox cboIP;
        private System.Windows.Forms.Label lblIP;
        private System.Windows.Forms.SplitContainer splSQLComando;
        private System.Windows.Forms.Label lblSQLComando;
        private System.Windows.Forms.TextBox txtSQLComando;
        private System.Windows.Forms.DataGridView grdExecucoes;
        private System.Windows.Forms.Label lblExecucoes;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPosIni;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPosFin;
        private System.Windows.Forms.DataGridViewLinkColumn colExecucao;
        private System.Windows.Forms.DataGridViewTextBoxColumn colServidorDecorridoTotal;
        private System.Windows.Forms.DataGridViewTextBoxColumn colServidorDecorrido;
        private System.Windows.Forms.DataGridViewTextBoxColumn colClienteDecorridoTotal;
        private System.Windows.Forms.DataGridViewTextBoxColumn colClienteDecorrido;
        private System.Windows.Forms.ToolStripStatusLabel lblExecutado1;
    }
}
