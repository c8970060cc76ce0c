-- Dados da primeira execução do GED: o usuário, a unidade gestora com o seu exercício e a linha do
-- sistema (SqSistema 12). Roda por último (database/*.sql em ordem de nome); as etapas que criam
-- as tabelas de usuário, unidade e sistema acrescentam aqui as suas linhas.

-- Dominus (20_dominus.sql): o sistema GED na versão 1 (senha do FTP cifrada por clsCriptografia),
-- o usuário CPF 11111111111 com a senha 123456, administrador do GED, e a unidade gestora do seu
-- grupo, na BA, com o exercício 2026.
INSERT INTO sistema (sq_sistema, sg_sistema, nm_sistema, nr_versao, ds_ftpservidor, ds_ftpusuario, ds_ftpsenha)
VALUES (12, 'GED', 'Gestão Eletrônica de Documentos', 1, '127.0.0.1', 'ged', 'NPEyCCAeycLFR7nigpB7nOzC1BMviA3xhyhFlkLuBjY=');

INSERT INTO grupo_empresa (sq_grupoempresa, nm_grupoempresa) VALUES (1, 'Municípios da Bahia');

INSERT INTO perfil (sq_perfil, nm_perfil) VALUES (1, 'Administrador');

INSERT INTO usuario (nu_cpf, nm_usuario, ds_senha, sq_grupoempresa)
VALUES ('11111111111', 'Administrador', fn_hashsenha('11111111111', '123456'), 1);

INSERT INTO usuario_sistema (nu_cpf, sq_sistema, sq_perfil, fl_root) VALUES ('11111111111', 12, 1, true);

INSERT INTO unid_gestora (nu_cnpj, nm_unidgestora, sg_uf, sq_grupoempresa)
VALUES ('11222333000181', 'Prefeitura Municipal de Exemplo', 'BA', 1)
ON CONFLICT (nu_cnpj) DO UPDATE SET sg_uf = EXCLUDED.sg_uf, sq_grupoempresa = EXCLUDED.sq_grupoempresa;

INSERT INTO unid_gestora_exercicio (nu_cnpj, sq_sistema, dt_ano) VALUES ('11222333000181', 12, 2026);

-- Atualização automática (70_up3.sql): os servidores de download, nos substitutos desta máquina
-- (stubs/Atualizacao por HTTP, o FTP de atualizações com o usuário ged, stubs/GoogleDrive).
INSERT INTO up3async_servidor (id_servidor, ds_url, ds_usuario, ds_senha, nu_prioridade, tp_protocolo) VALUES
    (1, 'http://127.0.0.1:5091/update/', NULL, NULL, 1, 'http'),
    (2, '127.0.0.1', 'ged', 'NPEyCCAeycLFR7nigpB7nOzC1BMviA3xhyhFlkLuBjY=', 2, 'ftp'),
    (3, NULL, NULL, NULL, 3, 'google');
