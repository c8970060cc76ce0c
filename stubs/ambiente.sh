# Aponta para os substitutos desta máquina os endereços externos que o código escreve literalmente
# (cada um é uma configuração cujo padrão é o endereço original). Use com ". stubs/ambiente.sh".
export GED_ETCM_URL="http://127.0.0.1:${GED_ETCM_PORT:-5087}/epp"
export GED_IPAPI_URL="http://127.0.0.1:${GED_ATUALIZACAO_PORT:-5091}/xml/"
export GED_UP3_URL="http://127.0.0.1:${GED_ATUALIZACAO_PORT:-5091}/update/NewUp3.zip"
export GED_SUPORTE_URL="http://127.0.0.1:${GED_ATUALIZACAO_PORT:-5091}/update/Suporte_alriRia_pt-idc3xkd39z.exe"
export GED_GOOGLEDRIVE_URL="http://127.0.0.1:${GED_GOOGLEDRIVE_PORT:-5092}/"
export GED_UP3_PASTA="${GED_UP3_PASTA:-/tmp/ged-up3/}"
