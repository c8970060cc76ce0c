-- Openfire (XMPP): a tabela de usuários conectados que o substituto stubs/Openfire mantém (uma
-- linha por sessão, gravada quando a sessão se liga a um recurso e apagada quando ela termina) e
-- o procedimento OpenFire.dbo.pd_UsuarioOnline, chamado por _ixvivex.Tauro.Xmpp.UserIsOnline.

CREATE TABLE IF NOT EXISTS usuario_online (
    nu_cpf      varchar NOT NULL,
    recurso     varchar NOT NULL,
    dt_conexao  timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (nu_cpf, recurso)
);

-- ReturnValue: 1 quando o usuário tem alguma sessão aberta no servidor, senão 0.
CREATE OR REPLACE FUNCTION pd_usuarioonline(nu_cpf varchar)
RETURNS integer
LANGUAGE sql
AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM usuario_online u WHERE u.nu_cpf = $1) THEN 1 ELSE 0 END;
$$;
