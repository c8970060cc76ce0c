#!/usr/bin/env bash
# Inicia os substitutos dos serviços de que o GED depende, todos nesta máquina: o PostgreSQL com o
# banco "ged" recriado de database/*.sql, o substituto do SQL Server (stubs/SqlServer) e o do
# serviço web da cadeia de conexão (stubs/WebApi), que ficam rodando em segundo plano. Volta quando
# todos aceitam conexões. Rodar de novo recria o banco e reinicia os substitutos. Uma função por
# serviço; os logs ficam em /tmp/ged-*.log.
set -euo pipefail

RAIZ="$(cd "$(dirname "$0")/.." && pwd)"
export GED_SQLSERVER_PORT="${GED_SQLSERVER_PORT:-1433}"
export GED_PG_DATABASE="${GED_PG_DATABASE:-ged}"
export GED_WEBAPI_PORT="${GED_WEBAPI_PORT:-5080}"
export GED_ATUALIZACAO_PORT="${GED_ATUALIZACAO_PORT:-5091}"
export GED_ATUALIZACAO_PASTA="${GED_ATUALIZACAO_PASTA:-/tmp/ged-atualizacao}"
export GED_GOOGLEDRIVE_PORT="${GED_GOOGLEDRIVE_PORT:-5092}"
export GED_XMPP_PORT="${GED_XMPP_PORT:-5222}"
export GED_ETCM_PORT="${GED_ETCM_PORT:-5087}"
export GED_UP3_PASTA="${GED_UP3_PASTA:-/tmp/ged-up3/}"

#region Utilitários

# Roda um comando como o usuário postgres (administrador do PostgreSQL).
como_postgres()
{
    (cd /tmp && runuser -u postgres -- "$@")
}

# Espera até 60 s que host:porta aceite conexões.
esperar_porta()
{
    local host="$1" porta="$2" nome="$3"
    for _ in $(seq 1 120); do
        if (exec 3<>"/dev/tcp/$host/$porta") 2>/dev/null; then
            return 0
        fi
        sleep 0.5
    done
    echo "$nome não aceitou conexões em $host:$porta" >&2
    return 1
}

# Roda o comando em segundo plano (log e id nos arquivos dados) e espera a porta aceitar conexões.
iniciar_servico()
{
    local nome="$1" porta="$2" log="$3" pid="$4"
    shift 4
    nohup "$@" </dev/null >"$log" 2>&1 &
    echo $! >"$pid"
    esperar_porta 127.0.0.1 "$porta" "$nome"
}

# Encerra o processo cujo id está no arquivo dado (um substituto iniciado antes por este script),
# se ele ainda for o mesmo programa (a linha de comando contém o texto dado).
parar_processo()
{
    local arquivo="$1" programa="$2"
    if [ -f "$arquivo" ]; then
        local pid
        pid="$(cat "$arquivo")"
        if grep -qa -- "$programa" "/proc/$pid/cmdline" 2>/dev/null; then
            kill "$pid"
            for _ in $(seq 1 50); do
                kill -0 "$pid" 2>/dev/null || break
                sleep 0.2
            done
        fi
        rm -f "$arquivo"
    fi
}

# Compila um projeto de stubs/ e copia a saída para /tmp (o substituto não roda da pasta bin/,
# que outras compilações podem sobrescrever).
compilar_substituto()
{
    local projeto="$1" destino="$2"
    local saida
    if ! saida="$(dotnet build "$RAIZ/$projeto" -c Release -nologo -v q 2>&1)"; then
        echo "$saida" >&2
        return 1
    fi
    rm -rf "$destino"
    cp -r "$RAIZ/$(dirname "$projeto")/bin/Release" "$destino"
}

#endregion

#region PostgreSQL

postgresql()
{
    if [ -z "$(pg_lsclusters -h)" ]; then
        pg_createcluster "$(ls /usr/lib/postgresql | sort -V | tail -1)" main >/dev/null
    fi
    local versao cluster porta estado
    read -r versao cluster porta estado _ < <(pg_lsclusters -h | head -1)
    if [ "$estado" != online ]; then
        pg_ctlcluster "$versao" "$cluster" start
    fi
    export GED_PG_PORT="$porta"
    for _ in $(seq 1 120); do
        pg_isready -q -h 127.0.0.1 -p "$porta" && return 0
        sleep 0.5
    done
    echo "O PostgreSQL não respondeu em 127.0.0.1:$porta" >&2
    return 1
}

# Recria o usuário ged e o banco a partir de database/*.sql (em ordem de nome).
banco_ged()
{
    como_postgres env PGOPTIONS='-c client_min_messages=warning' psql -q -v ON_ERROR_STOP=1 -p "$GED_PG_PORT" -v banco="$GED_PG_DATABASE" <<'SQL'
DO $$
BEGIN
    IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'ged') THEN
        CREATE ROLE ged LOGIN PASSWORD 'ged';
    END IF;
END
$$;
ALTER ROLE ged LOGIN PASSWORD 'ged';
DROP DATABASE IF EXISTS :"banco" WITH (FORCE);
CREATE DATABASE :"banco" OWNER ged;
SQL
    local arquivo
    for arquivo in "$RAIZ"/database/*.sql; do
        PGPASSWORD=ged PGOPTIONS='-c client_min_messages=warning' \
            psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p "$GED_PG_PORT" -U ged -d "$GED_PG_DATABASE" -f "$arquivo" >/dev/null
    done
}

#endregion

#region Substituto do SQL Server

parar_sqlserver()
{
    parar_processo /tmp/ged-sqlserver.pid /tmp/ged-sqlserver/SqlServer.dll
}

sqlserver()
{
    compilar_substituto stubs/SqlServer/SqlServer.csproj /tmp/ged-sqlserver
    iniciar_servico "O substituto do SQL Server" "$GED_SQLSERVER_PORT" /tmp/ged-sqlserver.log /tmp/ged-sqlserver.pid dotnet /tmp/ged-sqlserver/SqlServer.dll
}

#endregion

#region Substituto do serviço web (cadeia de conexão)

parar_webapi()
{
    parar_processo /tmp/ged-webapi.pid /tmp/ged-webapi/WebApi.exe
}

webapi()
{
    compilar_substituto stubs/WebApi/WebApi.csproj /tmp/ged-webapi
    iniciar_servico "O substituto do serviço web" "$GED_WEBAPI_PORT" /tmp/ged-webapi.log /tmp/ged-webapi.pid mono /tmp/ged-webapi/WebApi.exe
}

#endregion

#region Substitutos das atualizações (HTTP com ip-api.com, FTP, Google Drive, atualizador Up3)

parar_atualizacao()
{
    parar_processo /tmp/ged-atualizacao.pid /tmp/ged-atualizacao-http/Atualizacao.exe
}

# Servidor HTTP das atualizações e do ip-api.com; a pasta que ele serve recebe também o
# substituto do programa de suporte remoto (stubs/TeamViewer).
atualizacao()
{
    compilar_substituto stubs/Atualizacao/Atualizacao.csproj /tmp/ged-atualizacao-http
    compilar_substituto stubs/TeamViewer/TeamViewer.csproj /tmp/ged-teamviewer
    mkdir -p "$GED_ATUALIZACAO_PASTA/httpdocs/update"
    cp /tmp/ged-teamviewer/Suporte_alriRia_pt-idc3xkd39z.exe "$GED_ATUALIZACAO_PASTA/httpdocs/update/"
    iniciar_servico "O substituto das atualizações" "$GED_ATUALIZACAO_PORT" /tmp/ged-atualizacao.log /tmp/ged-atualizacao.pid mono /tmp/ged-atualizacao-http/Atualizacao.exe
}

parar_ftp_atualizacao()
{
    parar_processo /tmp/ged-ftp.pid pyftpdlib
}

# Servidor FTP das atualizações (pyftpdlib do Debian), na porta 21, usuário ged, só leitura.
ftp_atualizacao()
{
    mkdir -p "$GED_ATUALIZACAO_PASTA/httpdocs/update"
    iniciar_servico "O servidor FTP" 21 /tmp/ged-ftp.log /tmp/ged-ftp.pid /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 21 -d "$GED_ATUALIZACAO_PASTA" -u ged -P ged
}

parar_googledrive()
{
    parar_processo /tmp/ged-googledrive.pid /tmp/ged-googledrive-http/GoogleDrive.exe
}

googledrive()
{
    compilar_substituto stubs/GoogleDrive/GoogleDrive.csproj /tmp/ged-googledrive-http
    iniciar_servico "O substituto do Google Drive" "$GED_GOOGLEDRIVE_PORT" /tmp/ged-googledrive.log /tmp/ged-googledrive.pid mono /tmp/ged-googledrive-http/GoogleDrive.exe
}

# Substituto do atualizador (stubs/Up3), na pasta GED_UP3_PASTA onde o GED o inicia e o UpdateUp3 o
# troca pela versão nova.
up3()
{
    compilar_substituto stubs/Up3/Up3.csproj /tmp/ged-up3-substituto
    mkdir -p "$GED_UP3_PASTA"
    cp /tmp/ged-up3-substituto/Up3.exe "$GED_UP3_PASTA"
}

#endregion

#region Substituto do Openfire (XMPP)

parar_openfire()
{
    parar_processo /tmp/ged-openfire.pid /tmp/ged-openfire/Openfire.dll
}

# Servidor XMPP das mensagens entre usuários; mantém a tabela usuario_online do banco.
openfire()
{
    compilar_substituto stubs/Openfire/Openfire.csproj /tmp/ged-openfire
    iniciar_servico "O substituto do Openfire" "$GED_XMPP_PORT" /tmp/ged-openfire.log /tmp/ged-openfire.pid dotnet /tmp/ged-openfire/Openfire.dll
}

#endregion

#region Substituto do portal e-TCM (Tribunal de Contas dos Municípios da Bahia)

parar_etcm()
{
    parar_processo /tmp/ged-etcm.pid /tmp/ged-etcm-http/ETCM.exe
}

# Os testes e o programa o alcançam por GED_ETCM_URL=http://127.0.0.1:$GED_ETCM_PORT/epp.
etcm()
{
    compilar_substituto stubs/ETCM/ETCM.csproj /tmp/ged-etcm-http
    iniciar_servico "O substituto do e-TCM" "$GED_ETCM_PORT" /tmp/ged-etcm.log /tmp/ged-etcm.pid mono /tmp/ged-etcm-http/ETCM.exe
}

#endregion

parar_sqlserver
parar_webapi
parar_openfire
parar_atualizacao
parar_ftp_atualizacao
parar_googledrive
parar_etcm
postgresql
banco_ged
sqlserver
webapi
atualizacao
ftp_atualizacao
googledrive
up3
openfire
etcm
echo "Substitutos prontos: PostgreSQL (banco $GED_PG_DATABASE, porta $GED_PG_PORT), SQL Server em 127.0.0.1:$GED_SQLSERVER_PORT, serviço web em 127.0.0.1:$GED_WEBAPI_PORT, atualizações em 127.0.0.1:$GED_ATUALIZACAO_PORT (HTTP) e :21 (FTP), Google Drive em 127.0.0.1:$GED_GOOGLEDRIVE_PORT, atualizador em $GED_UP3_PASTA, Openfire (XMPP) em 127.0.0.1:$GED_XMPP_PORT, e-TCM em 127.0.0.1:$GED_ETCM_PORT."
