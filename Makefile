# SupChk: make test (ビルドと全テスト) / make run (起動)
SHELL = /bin/bash
OUT = $(CURDIR)/build
EXE = src/SupChk/bin/Debug/net48/SupChk.exe
APPROVED = software/microsoft/windows/currentversion/explorer/startupapproved
# stubs/の代替を有効にし、Windows 8以降に必ずあるStartupApprovedキーを用意する
STUBS = export MONO_IOMAP=all PATH="$(OUT):$$PATH" LD_LIBRARY_PATH="$(OUT)" ComSpec="$(CURDIR)/stubs/cmd.sh"; \
	mkdir -p "$$HOME/.mono/registry/CurrentUser/$(APPROVED)/"{run,startupfolder} \
		"$${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/$(APPROVED)/"{run,run32,startupfolder}

.PHONY: build test run

build:
	dotnet build tests/SupChk.Tests
	mkdir -p $(OUT)
	gcc -shared -fPIC -o $(OUT)/libshell32.so stubs/shell32.c
	gcc -shared -fPIC -o $(OUT)/libkernel32.so stubs/kernel32.c
	mcs -out:$(OUT)/sc.exe stubs/sc.cs

# 使い捨てのレジストリとスタートアップフォルダで、ANSIコードページがUTF-8でない環境(LC_ALL=C)として実行する
test: build
	T=$$(mktemp -d); export DOTNET_CLI_HOME="$$HOME"; \
	export HOME=$$T MONO_REGISTRY_PATH=$$T/registry XDG_CONFIG_HOME=$$T/config XDG_CONFIG_DIRS=$$T/xdg LC_ALL=C; \
	$(STUBS); xvfb-run -a dotnet test tests/SupChk.Tests --no-build --blame-hang-timeout 2m

run: build
	$(STUBS); mono $(EXE)
