# Builds the library and the stand-ins in stubs/, and runs the tests or the example under Mono.

STUBS = stubs/libkernel32.so stubs/libshell32.so stubs/libuser32.so
export MONO_IOMAP = all
export LD_LIBRARY_PATH := $(CURDIR)/stubs
export MONO_PATH := $(CURDIR)/stubs/System.Management/bin/Debug/net48

stubs/lib%.so: stubs/win32.c
	gcc -shared -fPIC -o $@ $< -l:libgdiplus.so.0

stubs: $(STUBS)
	dotnet build stubs/System.Management

test: stubs
	dotnet test tests

example: stubs
	dotnet build example
	WMI_STUB_DIR=$(CURDIR)/example/wmi public=/tmp mono example/bin/Debug/net48/Example.exe $(ARGS)

.PHONY: stubs test example
