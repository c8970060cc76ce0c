-- Janela principal do GED: permissões dos usuários sobre os documentos de cada unidade gestora
-- (UsuarioPermissao, frmPermissaoUsuario). Mesmas convenções de 10_ged.sql.

CREATE TABLE IF NOT EXISTS usuario_permissao (
    nu_cnpj      varchar NOT NULL REFERENCES unid_gestora,
    nu_cpf       varchar NOT NULL REFERENCES usuario,
    fl_indexar   boolean NOT NULL,
    fl_copiar    boolean NOT NULL,
    fl_download  boolean NOT NULL,
    fl_excluir   boolean NOT NULL,
    fl_importar  boolean NOT NULL,
    fl_renomear  boolean NOT NULL,
    PRIMARY KEY (nu_cnpj, nu_cpf)
);

-- Os usuários do GED (sistema 12) do grupo da unidade; sem linha gravada, o root pode tudo.
CREATE OR REPLACE FUNCTION pd_consultarusuariopermissao(nu_cnpj varchar, nu_cpf varchar DEFAULT NULL)
RETURNS TABLE (nu_cpf varchar, nm_usuario varchar, fl_indexar boolean, fl_copiar boolean, fl_download boolean,
               fl_excluir boolean, fl_importar boolean, fl_renomear boolean) LANGUAGE sql AS $$
    SELECT u.nu_cpf, u.nm_usuario,
           coalesce(p.fl_indexar, us.fl_root), coalesce(p.fl_copiar, us.fl_root), coalesce(p.fl_download, us.fl_root),
           coalesce(p.fl_excluir, us.fl_root), coalesce(p.fl_importar, us.fl_root), coalesce(p.fl_renomear, us.fl_root)
    FROM unid_gestora ug
    JOIN usuario u ON u.sq_grupoempresa = ug.sq_grupoempresa
    JOIN usuario_sistema us ON us.nu_cpf = u.nu_cpf AND us.sq_sistema = 12
    LEFT JOIN usuario_permissao p ON p.nu_cnpj = ug.nu_cnpj AND p.nu_cpf = u.nu_cpf
    WHERE ug.nu_cnpj = pd_consultarusuariopermissao.nu_cnpj
      AND (pd_consultarusuariopermissao.nu_cpf IS NULL OR u.nu_cpf = pd_consultarusuariopermissao.nu_cpf)
    ORDER BY u.nm_usuario;
$$;

CREATE OR REPLACE FUNCTION pd_salvarusuariopermissao(nu_cnpj varchar, nu_cpf varchar, fl_indexar boolean, fl_copiar boolean,
                                                     fl_download boolean, fl_excluir boolean, fl_importar boolean, fl_renomear boolean)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO usuario_permissao (nu_cnpj, nu_cpf, fl_indexar, fl_copiar, fl_download, fl_excluir, fl_importar, fl_renomear)
    VALUES (nu_cnpj, nu_cpf, fl_indexar, fl_copiar, fl_download, fl_excluir, fl_importar, fl_renomear)
    ON CONFLICT ON CONSTRAINT usuario_permissao_pkey DO UPDATE
    SET fl_indexar = excluded.fl_indexar, fl_copiar = excluded.fl_copiar, fl_download = excluded.fl_download,
        fl_excluir = excluded.fl_excluir, fl_importar = excluded.fl_importar, fl_renomear = excluded.fl_renomear;
$$;
