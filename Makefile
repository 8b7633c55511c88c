# Builds the library and runs its tests under Mono.

test:
	dotnet test tests

.PHONY: test
